/*
 * Builds the level icons for one map area and fades them in. Init spawns a level widget for each
 * city ID from the area's begin to its end, places it at the table coordinates, and picks its
 * state from the saved level data. Show turns on the node and mask and replays a one-second alpha
 * fade; Hide turns both off.
 */
using UnityEngine;
using Framework.Data;

public class MapLevelInit : MonoBehaviour
{
    public GameObject goLevelNode;
    public GameObject goMask;

    /// <summary>
    /// 初始化关卡节点
    /// </summary>
    public void Init(int areaid) {
        Tab_FubenArea fubenAreaInfo=DataTable.GetFubenAreaByID(areaid);

        #region  iter_all_level_initial
        // Both bounds are inclusive, so begin 1 and end 10 make ten icons.
        for (int levelindex = fubenAreaInfo.cityidbegin; levelindex <= fubenAreaInfo.cityidend; levelindex++)
        {
            Tab_FubenCity fuben= DataTable.GetFubenCityByID(levelindex);

            //init level icon
            GameObject level_icon = Game.ResourceMgr.LoadWidget(UINames.BallGameLevel.ToString());
            level_icon.name = levelindex.ToString();
            level_icon.transform.parent = goLevelNode.transform;
            level_icon.transform.localPosition =new Vector3(fuben.PosX,fuben.PosY,1);
            level_icon.transform.localScale = Vector3.one;

            //init levelInfomation
            Framework.Data.LevelData level = Game.DataPool.m_LevelDataManager.GetLevelByIndex(levelindex);

            // The checks run in order: no saved data, or an index past MAX_LEVEL_NUM while
            // LOCK_LEVEL_CLEARLY is on, shows the level as not open. The last level with no stars
            // shows the SOS state. Anything else shows as opened.
            if (level == null)
            {
                level_icon.GetComponent<BallGameLevel>().InitNotOpen(levelindex);
            }
            else if (BallGameDefine.LOCK_LEVEL_CLEARLY && levelindex > BallGameDefine.MAX_LEVEL_NUM)
            {
                level_icon.GetComponent<BallGameLevel>().InitNotOpen(levelindex);
            }
            else if (levelindex == Framework.Data.LevelDataManager.GetLastLevel() && level.StarCount <= 0)
            {
                level_icon.GetComponent<BallGameLevel>().InitSOS(levelindex, level);
            }
            else
            {
                level_icon.GetComponent<BallGameLevel>().InitOpened(levelindex, level);
            }
        }
        #endregion

        Show();
    }

    public void Show()
    {
        goLevelNode.SetActive(true);
        goMask.SetActive(true);
        // Alpha is set to zero first so the node does not flash at full opacity before the tween
        // starts.
        goLevelNode.GetComponent<UIRect>().alpha = 0f;
        // An existing tween is reused, so repeated calls do not add more components.
        if (goLevelNode.GetComponent < TweenAlpha>() == null)
        {
            goLevelNode.AddComponent<TweenAlpha>();    
        }
        TweenAlpha ta = goLevelNode.GetComponent<TweenAlpha>();

        ta.from = 0;
        ta.to = 1;
        ta.duration = 1f;
        ta.ResetToBeginning();
        ta.PlayForward();
    }

    public void Hide() {
        if (goLevelNode.activeSelf)
        {
            goLevelNode.SetActive(false);
        }
        goMask.SetActive(false);
    }
}
