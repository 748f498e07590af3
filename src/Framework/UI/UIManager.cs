/*
 * Opens and closes full windows and popup widgets placed under Game.Config. ShowWindow destroys
 * every child of _Windows, loads one window by name and records it in m_activeWindow. For the map
 * window it restores a scroll offset saved in mapOffset or computes one from the last entered
 * level. ShowWidget loads widgets and toggles PopupMask; the close methods destroy children of
 * _Widgets and hide the mask once none remain. SwitchWidget records a return widget and prop type,
 * which BackToBeforeWidget uses to reopen it and then resets.
 */
using UnityEngine;

namespace Framework.UI
{
    /// <summary>
    /// UI管理器, 负责窗口和部件的打开与关闭
    /// </summary>
    public class UIManager
    {
        //***********************Paged UI***********************
 
        private UINames m_activeWindow = UINames.NONE;
        /// <summary>
        /// Saved from the map scroll view when leaving the map, and reused on return; zero means
        /// the offset is computed from the last entered level.
        /// </summary>
        public Vector3 mapOffset = Vector3.zero;//偏移量
        /// <summary>
        /// -1 means none; only 4 to 6 make BackToBeforeWidget initialise a reopened PropWidget.
        /// </summary>
        public int lastPropType = -1;//点击物品栏打开属性界面，此为选项
        /// <summary>
        /// NONE makes BackToBeforeWidget just close all widgets.
        /// </summary>
        private UINames m_beforeWidget = UINames.NONE;//物品栏状态下打开界面时停留的界面

        //***********************调用方法***********************
 		//打开窗口
		public BaseWindow ShowWindow(UINames _name)
        {
            BaseWindow component = null;
            Transform parent = Game.Config._Windows;

            //记录地图窗口的偏移量
            if (m_activeWindow == UINames.MapWindow)
            {
                // Read before the loop below destroys the map window.
                MapWindow activeMap = parent.GetComponentInChildren<MapWindow>();
                mapOffset = activeMap.mapScrollView.transform.localPosition;
            }

            //删除已打开的窗口
            while (parent.childCount > 0)
            {
                // DestroyImmediate removes the child at once, so childCount falls and the loop
                // ends; a deferred Destroy would leave the count unchanged and loop forever.
                Object.DestroyImmediate(parent.GetChild(0).gameObject);
            }

            m_activeWindow = _name;
            		
            component = Game.ResourceMgr.LoadWindow(_name.ToString()).GetComponent<BaseWindow>();
            
			//选择区域进入
			if (_name == UINames.MapWindow)
			{
				// Only computed when no offset was saved, such as on the first map visit.
				if (mapOffset == Vector3.zero)
				{
					int enterArea = Framework.Data.LevelDataManager.GetLastEnterArea();
					int enterLevel = Framework.Data.LevelDataManager.GetLastEnterLevel();
					
	                int firstLevelId = Framework.Data.DataTable.GetFubenAreaByID(enterArea).cityidbegin;
	                int lastLevelId = Framework.Data.DataTable.GetFubenAreaByID(enterArea).cityidend;
	                int areaCount = Framework.Data.DataTable.GetFubenArea().Count;
	                
					// Fraction of the way through the area, measured from its first level. For
					// example, first 10, last 20 and level 15 gives 0.5.
					float offsetPercent = (float)(enterLevel-firstLevelId)/(float)(lastLevelId-firstLevelId);
					
				    // The last area (or beyond) gets no fraction, other areas are shifted back
				    // half an area, and area 1 shifts only past its midpoint. For example, area 2
				    // with level 15 of 10 to 20 gives 0.5 - 0.5 = 0.
				    if (enterArea >= areaCount)
					{
					    offsetPercent = 0.0f;
					}
					else if (enterArea != 1)
					{
					    offsetPercent -= 0.5f;
					}
					else if (offsetPercent >= 0.5f)
					{
					    offsetPercent -= 0.5f;
					}
					else
					{
					    offsetPercent = 0.0f;
					}

					// Whole areas before this one plus the fraction, times the area spacing. Area
					// 3 with fraction 0.2 gives (0.2 - 0.5 + 2) = 1.7 spacings, stored as a
					// negative y.
					float offset = (offsetPercent + (enterArea - 1)) * BallGameDefine.MapSpace;
					mapOffset = new Vector3(0.0f, -1.0f * offset, 0.0f);
				}
                
				MapWindow mapWindow = component as MapWindow;
                mapWindow.mapScrollView.transform.localPosition = mapOffset;
				// The clip offset uses the same position with y negated, keeping the panel's clip
				// aligned with the moved scroll view.
				mapWindow.mapScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(mapOffset.x, -1.0f * mapOffset.y);
				// Called after the position is set, so the loader sees the new scroll position.
				mapWindow.GetComponent<MapWindowLoader>().OnDragFinished();
            }

	
			return component;
        }
		
		//取得当前打开窗口名
		public UINames GetActivedWinName()
		{
		    return m_activeWindow;
		}
		
	    //打开部件
		public BaseWidget ShowWidget(UINames _name ,bool isUseMask = false)
        {
            BaseWidget component = null;
            
            component = Game.ResourceMgr.LoadWidget(_name.ToString()).GetComponent<BaseWidget>();

			// Passing true hides PopupMask; the default false shows it.
			Game.Config.PopupMask.SetActive(!isUseMask);
			
            return component;
        }

        //关闭部件
        public void CloseWidget()
        {
            Transform parent = Game.Config._Widgets;

            // Iterates backwards so destroying a child does not shift the indexes still to visit.
            for (int i = parent.childCount - 1; i >= 0; --i)
			{
			    Object.DestroyImmediate(parent.GetChild(i).gameObject);
			}

			//隐藏背景
			if (parent.childCount <= 0)
			{
				Game.Config.PopupMask.SetActive(false);
            }
            
        }
		//关闭此窗口
		public void CloseThisWidget<T> (System.Type type) where T : BaseWidget
		{
		    Transform parent = Game.Config._Widgets;

            for (int i = parent.childCount - 1; i >= 0; --i)
			{
				// Exact runtime type match, so subclasses of the given type are not closed; every
				// child must carry a BaseWidget.
				if (parent.GetChild(i).GetComponent<BaseWidget>().GetType() == type)
				{
				    Object.DestroyImmediate(parent.GetChild(i).gameObject);
				}
			}

			//隐藏背景
			if (parent.childCount <= 0)
			{
				Game.Config.PopupMask.SetActive(false);
            }
		}
		
		//切换窗口//进过物品栏打开+记录上一次返回点击物品栏
        public BaseWidget SwitchWidget(UINames _wname ,UINames _name ,int propType = -1)
        {
			m_beforeWidget = _wname;
			lastPropType = propType;
			// All open widgets are closed before the target one opens.
			CloseWidget();
            return ShowWidget(_name ,false);
        }
		
		//返回上一个打开界面
		public void BackToBeforeWidget()
    	{
    	    //从物品栏打开的
			if (m_beforeWidget != UINames.NONE)
			{
				CloseWidget();
				BaseWidget widget;
				widget = ShowWidget(m_beforeWidget ,false);
				// A reopened PropWidget is initialised with the saved prop type if it is 4 to 6,
				// and is closed again for any other value.
				if (widget is PropWidget)
				{
				    if (lastPropType >= 4 && lastPropType <= 6)
					{
						(widget as PropWidget).Init((BallGame.BallGamePropsType)lastPropType, null);
					}
					else
					{
					    CloseWidget();
					}
				}
				
				// Cleared so the next call only closes widgets.
				lastPropType = -1;
				m_beforeWidget = UINames.NONE;
				return;
			}

			CloseWidget();
    	}
		

		//加载一个Item
		public GameObject ShowUIItem(UINames _name)
			{
	            // Loads the prefab named after the enum member from the UIItem folder, without
	            // touching PopupMask.
	            return Game.ResourceMgr.LoadPrefab("UIItem/" + _name.ToString());
			}
	}
}
