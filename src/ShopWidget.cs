using UnityEngine;
using Framework.Event;
using System.Runtime.CompilerServices;

public partial class ShopWidget : BaseWidget {
		public GameObject closeBtn;
		public GameObject propBtnOn;
		public GameObject propBtn;
		public GameObject gemBtnOn;
		public GameObject gemBtn;
		public GameObject gemPanel;
		public GameObject propPanel;
		public GameObject[] gemCells;
		public GameObject[] ads;
		public UILabel GameMoney;
		public Transform root;


		public enum ShopType{
			Prop_Shop = 0,
			Gem_Shop  = 1,
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Start(){
			UIEventListener.Get (closeBtn).onClick = OnClickClose;
			UIEventListener.Get(propBtn).onClick = OnClickTab;
			UIEventListener.Get(gemBtn).onClick = OnClickTab;
			GameMoney.text = Game.UserData.totalDiamondCount.ToString();
			// Registered here and removed in OnDestroy, so the label follows gem changes only
			// while the panel exists.
			Game.ThreadEvent.RegisterEventHandler (EventDefine.DiamondCountChanged, onDiamondCountChange);

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnClickTab(GameObject obj){
			if (obj == propBtn) {
				Init (ShopType.Prop_Shop);
			} else if (obj == gemBtn) {
				Init (ShopType.Gem_Shop);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Init(ShopType type){
			// Every other tab object is derived from propBtnOn, so it must be set first; a prop
			// tab shows propBtnOn and gemBtn, and hides propBtn, gemBtnOn and the gem panel.
			propBtnOn.SetActive(type == ShopType.Prop_Shop);
			propBtn.SetActive(!propBtnOn.activeSelf);
			gemBtn.SetActive(propBtnOn.activeSelf);
			gemBtnOn.SetActive(!propBtnOn.activeSelf);
			gemPanel.SetActive(!propBtnOn.activeSelf);
			propPanel.SetActive(propBtnOn.activeSelf);
			if (type == ShopType.Prop_Shop) {
				InitPropShop ();
			} else {
				InitGemShop ();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitGemShop(){
			// Gem cells take consecutive ids from 11, so three cells get 11, 12 and 13; the cell
			// order in the array decides which id each shows.
			int beginIndex = 11;
			for (int i = 0; i < gemCells.Length; i++) {
				gemCells[i].GetComponent<GemShopCell> ().Init (beginIndex + i);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void MoreCoins(GameObject obj){
			var _widget = Game.PopToolManager.ShowUIItem (UINames.PropShopBox);
			// The box is parented under root and reset to zero position and unit scale so it sits
			// at the root's origin.
			_widget.transform.parent = root;
			_widget.transform.localPosition = Vector3.zero;
			_widget.transform.localScale = Vector3.one;
			// The clicked object's name must be an integer id, or int.Parse throws.
			_widget.GetComponent<PropShopBox>().Init(int.Parse(obj.name));
		}
		private void onDiamondCountChange(EventDefine eventDefine,object[] parameters){
			GameMoney.text = Game.UserData.totalDiamondCount.ToString();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnClickClose(GameObject obj){
			Game.PopToolManager.BackToBeforeWidget ();
		}

		/**销毁UI面板的时候解除事件绑定*/
		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnDestroy ()
		{
			Game.ThreadEvent.UnregisterEventHandler(EventDefine.DiamondCountChanged,onDiamondCountChange);
		}
}
