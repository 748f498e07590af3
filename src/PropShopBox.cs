/*
 * Runs the buy dialog for one prop: Init picks a starting count from the diamond balance, the plus
 * and minus buttons step that count between 1 and 10, and Buy either spends diamonds and grants
 * the props or offers the gem shop. The count and total cost live only in the label texts, which
 * the button handlers parse back.
 */
using UnityEngine;
using Framework.Data;
using Framework.Event;
using BallGame;

public class PropShopBox : MonoBehaviour 
{
	public GameObject CloseBtn, IncreBtn, BG, DecreBtn, Frame, BuyBtn;
	public UILabel NumLabel, CostLabel, TextLabel, NumLabel2;
	public UISprite Pic;
	
	private int AvailaceItemID;
	
	void Start () 
	{
		UIEventListener.Get(CloseBtn).onClick = PopWidget;
		UIEventListener.Get(DecreBtn).onClick = IncreAndDecreButton;
		UIEventListener.Get(IncreBtn).onClick = IncreAndDecreButton;
		UIEventListener.Get(BuyBtn).onClick = Buy;
	}
	
	public void Init(int itemID)
	{
		Tab_Item itemTab = null;
		Tab_Shop shopTab = null;

		int num = 0;
		
		AvailaceItemID = itemID;
		
		itemTab = DataTable.GetItemByID(AvailaceItemID);
		shopTab = DataPool.GetShopTab((BallGameDefine.ShopTabItem)AvailaceItemID);
		
		Pic.spriteName = itemTab.sIcon;
		
		TextLabel.text = Game.Globalization.GetWord(itemTab.nDescribe);
		NumLabel2.text = Game.Globalization.GetWord(itemTab.nName);
		
		// Starts at as many as the diamonds afford, held to 1 to 10; for example, 250 diamonds at
		// price 30 gives 8, and 5 diamonds gives 0, which is raised to 1.
		num = Game.DataPool.DiamondCount / shopTab.price_diamond;
		if (num > 10) num = 10;
		else if (num <= 0) num = 1;
		
		SetCount(num);
	}
	
	private void SetCount(int num)
	{
		NumLabel.text = num.ToString();
		CostLabel.text = (DataPool.GetShopTab((BallGameDefine.ShopTabItem)AvailaceItemID).price_diamond
			* num).ToString();
		IncreBtn.SetActive(true);
		DecreBtn.SetActive(true);
		 
		// Only the button that would leave the 1 to 10 range is hidden.
		if (num >= 10) 
		{
			IncreBtn.SetActive(false);
		}
		else if (num <= 1)
		{
			DecreBtn.SetActive(false);
		}
	}
	
	void IncreAndDecreButton(GameObject go)
	{
		int num = int.Parse(NumLabel.text);
		if (go == IncreBtn)
		{
			SetCount(num + 1);
		}
		else if (go == DecreBtn)
		{
			SetCount(num - 1);
		}
	}
	
	void Buy(GameObject go)
	{
		int cost = int.Parse(CostLabel.text);
		
		GameObject ui;
		
		if (Game.DataPool.DiamondCount >= cost)
		{
			Game.DataPool.IncreaseProps((BallGamePropsType)AvailaceItemID, int.Parse(NumLabel.text));

			Game.DataPool.DiamondCount -= cost;
			
			Game.EventMgr.Fire(EventDefine.BallGameLifeChanged);
			
			ui = Game.UI.ShowUIItem(UINames.GainShow);

			// Cost divided by price gives back the count bought, which is shown in the gain popup.
			ui.GetComponent<GainShow>().Init(DataTable.GetItemByID(AvailaceItemID).sIcon, cost / DataPool.GetShopTab((BallGameDefine.ShopTabItem)AvailaceItemID).price_diamond);
			ui.transform.parent = Game.Config._Widgets;
			ui.transform.localPosition = Vector3.zero;
			ui.transform.localScale = Vector3.one;
			
			PopWidget(null);
		}
		else 
		{
			Game.Box.ShowPayBox(Game.Globalization.GetWord(30002), NoEnoughGem_OKCallback, NoEnoughGem_NoCallback);
		}
	}
	
	void NoEnoughGem_OKCallback()
	{
		// Inside the shop, the box removes itself and switches the shop to gems; otherwise the
		// current widget is closed and the shop is opened on gems.
		ShopWidget widget = this.GetComponentInParent<ShopWidget>();
		if (widget != null)
		{
			Destroy(this.gameObject);
			widget.Init(ShopWidget.ShopType.Gem_Shop);
		}
		else
		{
			Game.UI.CloseWidget();
			widget = Game.UI.ShowWidget(UINames.ShopWidget, false) as ShopWidget;
			widget.Init(ShopWidget.ShopType.Gem_Shop);
		}
	}
	
	void NoEnoughGem_NoCallback()
	{}
	
	private void PopWidget(GameObject go)
	{
		Destroy(this.gameObject);
	}
	
	void OnDestroy()
	{
		// The popup mask is hidden only when this box is the last widget left.
		if (Game.Config._Widgets.childCount == 1
			&& Game.Config._Widgets.GetChild(0).gameObject == this.gameObject)
		{
			Game.Config.PopupMask.SetActive(false);
		}
	}
}
