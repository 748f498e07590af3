/*
 * Runs a two-tab shop: one tab lists owned props, the other a row of diamond purchase cells. Start
 * wires the buttons, shows the diamond count and subscribes to diamond and prop-count events,
 * which refresh the label or rebuild the prop list until OnDestroy unsubscribes. Init(type) picks
 * the visible tab and fills it.
 */
using UnityEngine;
using Framework.Event;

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

		private void Start(){
			UIEventListener.Get (closeBtn).onClick = OnClickClose;
			UIEventListener.Get(propBtn).onClick = OnClickTab;
			UIEventListener.Get(gemBtn).onClick = OnClickTab;
			GameMoney.text = Game.DataPool.DiamondCount.ToString();
			Game.EventMgr.RegisterEventHandler (EventDefine.DiamondCountChanged, onDiamondCountChange);
			Game.EventMgr.RegisterEventHandler (EventDefine.BallGameRefreshPropsCount, onPropsCountChange);

		}

		private void OnClickTab(GameObject obj){
			if (obj == propBtn) {
				Init (ShopType.Prop_Shop);
			} else if (obj == gemBtn) {
				Init (ShopType.Gem_Shop);
			}
		}

		public void Init(ShopType type){
			propBtnOn.SetActive(type == ShopType.Prop_Shop);
			// All other tab objects follow the flag just set: on the prop tab propPanel and gemBtn
			// show while propBtn, gemBtnOn and gemPanel hide, and the reverse holds on the gem
			// tab.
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

		private void InitGemShop(){
			int beginIndex = 11;
			for (int i = 0; i < gemCells.Length; i++) {
				// Cells get consecutive ids from 11 in array order, so the third cell gets 13.
				gemCells[i].GetComponent<GemShopCell> ().Init (beginIndex + i);
			}
		}

		private void InitPropShop(){
			// Each prop entry is named by its item id and opens the gem purchase box for that item.
			PropShopCell[] cells = propPanel.GetComponentsInChildren<PropShopCell> (true);
			for (int i = 0; i < cells.Length; i++) {
				// A name that does not parse as an integer throws here; the parsed id also serves
				// as the prop type.
				int id = int.Parse (cells[i].name);
				cells[i].Init (Framework.Data.DataTable.GetItemByID (id).sIcon, Game.DataPool.GetPropsCountByType ((BallGame.BallGamePropsType)id));
				// A rebuild after a prop-count event replaces this handler rather than adding a
				// second one.
				UIEventListener.Get (cells[i].gameObject).onClick = OnClickPropCell;
			}
		}

		private void OnClickPropCell(GameObject obj){
			var _widget = Game.UI.ShowUIItem (UINames.PropShopBox);
			// The box is placed under root at zero position and unit scale, and its id is read
			// back from the clicked cell's name.
			_widget.transform.parent = root;
			_widget.transform.localPosition = Vector3.zero;
			_widget.transform.localScale = Vector3.one;
			_widget.GetComponent<PropShopBox>().Init(int.Parse(obj.name));
		}
		private void onDiamondCountChange(EventDefine eventDefine,object[] parameters){
			GameMoney.text = Game.DataPool.DiamondCount.ToString();
		}
		private void onPropsCountChange(EventDefine eventDefine,object[] parameters){
			InitPropShop ();
		}

		private void OnClickClose(GameObject obj){
			Game.UI.BackToBeforeWidget ();
		}

		/**销毁UI面板的时候解除事件绑定*/
		void OnDestroy ()
		{
			Game.EventMgr.UnregisterEventHandler(EventDefine.DiamondCountChanged,onDiamondCountChange);
			Game.EventMgr.UnregisterEventHandler(EventDefine.BallGameRefreshPropsCount,onPropsCountChange);
		}
}
