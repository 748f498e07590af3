/*
 * Lets the player spend an add-life prop to gain one life, up to five, or open a shop entry for
 * that prop. Start wires the buttons and subscribes to the life-changed event, which OnDestroy
 * removes again. Init redraws the life and prop counts after each change. Update polls the life
 * manager every frame to show the time left until the next life.
 */
using UnityEngine;

using BallGame;

public class AddLifeWidget : BaseWidget
{
    public GameObject _NoticeBox;
    public GameObject _AddBtn;
    public GameObject _ClockImage;
    public GameObject _NoBombHelp;
    public UILabel _LifeLabel;
    public UILabel _BombNumLabel;
    public Transform Root;
    public UILabel _CountDownLbl;
    public GameObject _EffTimerUnderClock;

    // Use this for initialization
    new void Start () {

        UIEventListener.Get(_NoticeBox).onClick = OnClose;
        
        // When lives are already at five or more, the purchase stops before any prop is used;
        // otherwise one prop is used, one life is added and the labels are refreshed.
        UIEventListener.Get(_AddBtn).onClick = delegate(GameObject go)
            {
                if (Game.DataPool.m_LifeMng.GetLife() >= 5)
                {
                    Game.Box.ShowNoticeBox(Game.Globalization.GetWord(LanguageIDDefine.LifeAlreadyFull));
                    return;
                }
                Game.DataPool.UseProps(BallGamePropsType.Props_AddLife);

                Game.DataPool.m_LifeMng.AddLife(1);
                Init();
            };

        UIEventListener.Get(_ClockImage).onClick = delegate(GameObject go)
            {
                // With too few diamonds for the shop price a BuyConfirm item opens, otherwise a
                // PropShopBox opens; either one is parented under Root and reset to zero position
                // and unit scale.
                if (Game.DataPool.DiamondCount < Framework.Data.DataPool.GetShopTab(BallGameDefine.ShopTabItem.Prop_AddLife).price_diamond)
                {
                    GameObject go2 = Game.UI.ShowUIItem(UINames.BuyConfirm);

                    go2.transform.parent = Root;
                    go2.transform.localPosition = Vector3.zero;
                    go2.transform.localScale = Vector3.one;

                    go2.GetComponent<BuyConfirm>().Init(BallGameDefine.ShopTabItem.Prop_AddLife);
                }
                else
                {
                    GameObject box = Game.UI.ShowUIItem(UINames.PropShopBox);

                    box.transform.parent = Root;
                    box.transform.localPosition = Vector3.zero;
                    box.transform.localScale = Vector3.one;

                    box.GetComponent<PropShopBox>().Init((int)BallGameDefine.ShopTabItem.Prop_AddLife);
                }

            };

        Game.EventMgr.RegisterEventHandler(Framework.Event.EventDefine.BallGameLifeChanged, OnLifeCountChanged);
    }

    void OnClose(GameObject go)
    {
        Game.UI.CloseThisWidget<AddLifeWidget>(this.GetType());
    }

    public void Init()
    {
        int life = Game.DataPool.m_LifeMng.GetLife();

        if (life < 0)
        {
            life = 0;
        }

        _LifeLabel.text = life + "/5";

        int count = Game.DataPool.GetPropsCountByType( BallGamePropsType.Props_AddLife);

        _BombNumLabel.text = count.ToString();

        // The help object shows when no prop is left, and the add button takes the opposite state,
        // read back from the help object just set.
        _NoBombHelp.SetActive(count <= 0);
        _AddBtn.SetActive(!_NoBombHelp.activeSelf);
    }

    void Update()
    {
        int timerLife = Game.DataPool.m_LifeMng.GetRemainSecond();

        if (timerLife > 0)
        {
            // For 125 seconds left, iMin is 2 and iSec is 5, giving "02:05"; minutes above 99
            // print with more digits.
            int iMin = timerLife / 60;
            int iSec = (timerLife - iMin * 60) % 60;

            _CountDownLbl.text = string.Format("{0:D2}:{1:D2}", iMin, iSec);
        }
        else if (Game.DataPool.m_LifeMng.GetLife() >= 5)
        {
            _EffTimerUnderClock.SetActive(false);
        }
    }

    void OnLifeCountChanged(Framework.Event.EventDefine eventDef, object[] param)
    {
        Init();
    }

    void OnDestroy()
    {
        Game.EventMgr.UnregisterEventHandler(Framework.Event.EventDefine.BallGameLifeChanged, OnLifeCountChanged);
    }
}
