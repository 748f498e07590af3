/*
 * Drives one level button on the map. One of InitNotOpen, InitOpened or InitSOS sets the button's
 * look, its collider and the level data that a later click uses. InitOpened falls back to
 * InitNotOpen when the data is null or the level is past the last reached one. A click shows the
 * add-life widget when no life is left, a one-off help case for a stored key, or else the goal
 * widget for the stored level. Opened and SOS buttons can also click themselves after a short
 * delay through OpenMe4Teach and a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Framework.Data;
public class BallGameLevel : MonoBehaviour
{
    public UISprite[] Star;
    public UILabel Number;
    public GameObject Lock;
    public GameObject NumberBack;
    public GameObject SOSBack;
    public GameObject TwoStar;
    public GameObject Thunk;
    public GameObject OneStar;
    public GameObject ThreeStar;
    public GameObject Effect;
    public Transform SosTransform;
    /// <summary>
    /// Null after InitNotOpen, which also turns the collider off so NGUI clicks don't reach
    /// OnLevelClick.
    /// </summary>
    LevelData m_LevelData;
    void Start ()
    {
        OnRegisterOnClick();
    }

    void OnRegisterOnClick()
    {
        // Assignment replaces any earlier onClick handler on this object instead of adding to it.
        UIEventListener.Get(this.gameObject).onClick = OnLevelClick;
    }

    void OnLevelClick(GameObject go)
    {
        // At zero or fewer lives the level is not entered at all.
        if (Game.DataPool.m_LifeMng.GetLife() <= 0)
        {
            AddLifeWidget addlife = Game.UI.ShowWidget(UINames.AddLifeWidget, false) as AddLifeWidget;
            addlife.Init();
            return;
        }

        string TeachName = "imeBal";
        string LevelName = "main";
        string key = "T" + TeachName + "l_Re" + LevelName;

        // With the stored value 5 on level 5, help shows only if the three prop counts sum to the
        // lives, e.g. 1+1+1 with 3 lives. The key is deleted either way, so the next click reaches
        // the goal widget.
        if (PlayerPrefs.HasKey(key) && PlayerPrefs.GetInt(key) == 5 && m_LevelData.LevelIndex == 5)
        {
            if (Game.DataPool.GetPropsCountByType(BallGame.BallGamePropsType.Props_Bomb) 
                + Game.DataPool.GetPropsCountByType(BallGame.BallGamePropsType.Props_Color) 
                + Game.DataPool.GetPropsCountByType(BallGame.BallGamePropsType.Props_Cross) == Game.DataPool.m_LifeMng.GetLife())
            {
                Game.UI.ShowWidget(UINames.Helpwidget, false);
            }
            PlayerPrefs.DeleteKey(key);
            return;
        }

        GoalWidget goalWindow = Game.UI.ShowWidget(UINames.GoalWidget, false) as GoalWidget;
        goalWindow.Init(m_LevelData);
    }

    /// <summary>
    /// Locked look: the ID as the number, every star hidden, and no clicks.
    /// </summary>
    public void InitNotOpen(int ID)
    {
        m_LevelData = null;
        Number.text = ID.ToString();
        // A gravity-wall level picks the one-star back instead of the number back.
        if (DataTable.GetFubenCityByID(ID).GravityType != (int)BallGame.BallGameWallType.GravityWalls)
        {
            NumberBack.SetActive(true);
        }
        else
        {
            OneStar.SetActive(true);
        }
        this.collider.enabled = false;

        for (int i = 0; i < Star.Length; i++)
        {
            Star[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only the level right after the last entered one is opened automatically, and only after the win
    /// view's "Next level" with no popup open.
    /// </summary>
    void OpenMe4Teach()
    {
        // With last entered level 4, only the level-5 button goes on.
        if (m_LevelData.LevelIndex != LevelDataManager.GetLastEnterLevel() + 1)
            return;

        // The flag stays set here; only the coroutine clears it, once it goes ahead.
        if(Game.DataPool.m_bSucceedTryFaceLevel)
        {
            if(LevelDataManager.GetLastLevel() == 10)
                return;

            // No child under the widgets root means no popup is open; the coroutine checks again
            // after 0.2 s, since one may open meanwhile.
            if (Game.Config._Widgets.childCount <= 0)
            {
                StartCoroutine(WaitBackCountine());
            }
        }
    }

    IEnumerator WaitBackCountine()
    {
        yield return new WaitForSeconds(0.2f);

        if (Game.Config._Widgets.childCount > 0)
            yield break;

        // The flag is used up by this click, so a later win left by "Quit" opens nothing.
        Game.DataPool.m_bSucceedTryFaceLevel = false;
        // Without a MapWindow the click runs at once; with one, its help tips show for 0.3 s
        // first.
        MapWindow mw = Game.Config._Windows.GetComponentInChildren<MapWindow>();
        if (mw == null)
        {
            OnLevelClick(this.gameObject);
            yield break;
        }

        mw.helpTips.SetActive(true);
        yield return new WaitForSeconds(0.3f);
        mw.helpTips.SetActive(false);
        OnLevelClick(this.gameObject);
    }

    public void InitOpened(int ID, LevelData ld)
    {
        m_LevelData = ld;
        if (ld != null)
        {
            // Data alone doesn't open a level: with last level 7, index 8 still shows as not open.
            if (m_LevelData.LevelIndex > LevelDataManager.GetLastLevel())
            {
                InitNotOpen(ID);
                return;
            }

            Number.text = ld.LevelIndex.ToString();
            if (DataTable.GetFubenCityByID(ID).GravityType != (int)BallGame.BallGameWallType.GravityWalls)
            {
                Lock.SetActive(true);
                // The lock sprite is the base image of the area that holds this level ID.
                Lock.GetComponent<UISprite>().spriteName = DataTable.GetFubenAreaByID(LevelDataManager.GetAreaIDByLevelID(ID)).baseimg;
            }
            else
            {
                TwoStar.SetActive(true);
            }
            this.collider.enabled = true;

            for (int i = 0; i < Star.Length; i++)
            {
                Star[i].gameObject.SetActive(true);
                // StarCount counts lit stars: with 2, stars 0 and 1 are lit and the rest are dim.
                if (ld.StarCount >= i + 1)
                {
                    Star[i].spriteName = "map_star1";
                }
                else
                {
                    Star[i].spriteName = "map_star2";
                }

            }

            // Called last, after the look and collider are set, because the coroutine may click
            // this button.
            OpenMe4Teach();
        }
        else
        {
            InitNotOpen(ID);
        }
    }

    /// <summary>
    /// Unlike InitOpened, this doesn't compare against the last level, and it hides every star.
    /// </summary>
    public void InitSOS(int ID, LevelData ld)
    {
        m_LevelData = ld;
        Number.text = ID.ToString();
        for (int i = 0; i < Star.Length; i++)
        {
            Star[i].gameObject.SetActive(false);
        }
        
        if (DataTable.GetFubenCityByID(ID).GravityType != (int)BallGame.BallGameWallType.GravityWalls)
        {
            SOSBack.SetActive(true);
            // The loaded SOS widget is parented under SOSBack, then set to zero position and unit
            // scale.
            GameObject item = Game.ResourceMgr.LoadWidget(UINames.BallGameSOS.ToString());
            item.transform.parent = SOSBack.transform;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            SOSBack.GetComponent<UISprite>().spriteName = DataTable.GetFubenAreaByID(LevelDataManager.GetAreaIDByLevelID(ID)).baseimg;
        }
        else
        {
            Thunk.SetActive(true);
        }
        this.collider.enabled = true;
        OpenMe4Teach();
    }
}
