/*
 * Shows one prop's price, icon, name and description and sells one unit of it for diamonds. Init
 * must run before a buy click: it stores the prop type and optional callback and writes the
 * diamond price into priceLabel, which OnClickBuyProps later parses back as the cost. A purchase
 * deducts diamonds, adds one prop, records the buy in analytics, passes the prop type to the
 * callback and closes the widget. Closing by either route drops the callback.
 */
using UnityEngine;

public class PropWidget : BaseWidget
{
		public GameObject buyBtn;
		public UILabel priceLabel;
		public GameObject priceFlag;
		public UILabel priceText;
		public UILabel name;
		public UISprite icon;
		private BallGame.BallGamePropsType mPropType;
		/// <summary>
		/// Kept across later Init calls that pass null, and cleared only in OnClickClose.
		/// </summary>
		private BuyPropsCallBack mBuyPropsCallBack;
		public delegate void BuyPropsCallBack (BallGame.BallGamePropsType p);

		private void Start ()
		{
			UIEventListener.Get (priceFlag).onClick = OnClickClose;
			UIEventListener.Get (buyBtn).onClick = OnClickBuyProps;
		}

		public void Init(BallGame.BallGamePropsType propType,BuyPropsCallBack call = null){
			if (propType == BallGame.BallGamePropsType.Props_Refresh)
			{
				// For the refresh prop the buy button's UIPlaySoundEx component is removed at once
				// rather than at frame end.
				DestroyImmediate(buyBtn.GetComponent<UIPlaySoundEx>());
			}
			mPropType = propType;
			if (call != null)
				mBuyPropsCallBack = call;
			priceLabel.text = Framework.Data.DataPool.GetDiamondPriceOfProps (propType).ToString();
			var itemData = Framework.Data.DataTable.GetItemByID((int)propType);
			icon.spriteName = itemData.sIcon;
			name.text = Game.Globalization.GetWord(itemData.nName);
			priceText.text = Game.Globalization.GetWord(itemData.nDescribe);
		}
		 
		private void OnClickClose(GameObject obj){
			mBuyPropsCallBack = null;
			Game.UI.CloseWidget ();
		}

		private void OnClickBuyProps(GameObject obj){
			//余额不足
			if (int.Parse (priceLabel.text) > Game.DataPool.DiamondCount) {
				Game.Box.ShowNoticeBox (Game.Globalization.GetWord(30002));
				return;
			}
			//扣钻石
			Game.DataPool.DiamondCount -= int.Parse (priceLabel.text);
			//传递购买对象
			Game.DataPool.IncreaseProps (mPropType, 1);
			AnalyticsTool.PropsType type;
			if (mPropType == BallGame.BallGamePropsType.Props_Bomb) {
				type = AnalyticsTool.PropsType.Bomb_Props;
			} else if (mPropType == BallGame.BallGamePropsType.Props_Color) {
				type = AnalyticsTool.PropsType.Color_Props;
			} else {
				type = AnalyticsTool.PropsType.Cross_Props;
			}
			AnalyticsManager.Instance.RecordBuy(type, 0, AnalyticsTool.Financial.Gem, 1, int.Parse(priceLabel.text));
			if (mBuyPropsCallBack != null) {
				mBuyPropsCallBack.Invoke (mPropType);
			}
			OnClickClose (null);
		}
}
