/*
 * Shows at most one modal box at a time. Each Show method returns early while m_isShowing is set;
 * otherwise CreateBox sets the flag and loads the prefab named after the BoxType. It then parents
 * the prefab under Game.Config._Boxes, resets its position and scale and shows PopupMask, and the
 * caller calls Init on the box's component. CloseBox destroys every child of _Boxes and clears the
 * flag. It hides the mask only when _Widgets has no children, so an open widget keeps the
 * background.
 */
using UnityEngine;

namespace Framework.UI
{
	/// <summary>
	/// 盒子管理类
	/// 管理各种盒子，包括确认框、充值框、公告提示框、加载框
	/// </summary>
	public class BoxManager
	{
	    /// <summary>
	    /// Set by CreateBox and cleared only by CloseBox; while true, later Show calls are silently
	    /// dropped.
	    /// </summary>
	    private bool m_isShowing = false;
	    //***********************调用方法***********************
	    //创建确认框
		public void ShowConfirmBox(string text ,ConfirmBox.ConfirmDelegate confirm ,ConfirmBox.CancelDelegate cancel)
		{
			if (m_isShowing)
			{
			    return;
			}
		
		    GameObject go = CreateBox(BoxType.ConfirmBox);
			
			go.GetComponent<ConfirmBox>().Init(text, confirm, cancel);
		}
        //创建充值框
		public void ShowPayBox(string text , ConfirmBox.ConfirmDelegate confirm, ConfirmBox.CancelDelegate cancel)
		{
			if (m_isShowing)
			{
			    return;
			}
			
            GameObject go = CreateBox(BoxType.PayBox);

			go.GetComponent<PayBox>().Init(text, confirm, cancel);
		}
         //创建公告提示框
		public void ShowNoticeBox(string text)
		{
			if (m_isShowing)
			{
			    return;
			}
			
			GameObject go = CreateBox(BoxType.NoticeBox);
			
			go.GetComponent<NoticeBox>().Init(text);
		}
		//创建加载框
		public void ShowLoadingBox()
		{
			if (m_isShowing)
			{
			    return;
			}
			
            CreateBox(BoxType.LoadingBox);  
		}
		//生成盒子
		GameObject CreateBox(BoxType type)
		{
			m_isShowing = true;

			GameObject go = Game.ResourceMgr.LoadWidget(type.ToString()); //动态加载各种盒子
						
			go.transform.parent = Game.Config._Boxes;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale    = Vector3.one;

		    Game.Config.PopupMask.SetActive(true);  //显示背景

			return go;
		}

		//关闭显示界面
		public void CloseBox()
		{
		    //删除该窗口
			for (int i = Game.Config._Boxes.childCount - 1; i >= 0; --i)
			{
			    UnityEngine.Object.DestroyImmediate(Game.Config._Boxes.GetChild(i).gameObject);
			} 

			//隐藏背景
			if (Game.Config._Widgets.childCount <= 0)
			{
			    Game.Config.PopupMask.SetActive(false);
			}

			m_isShowing = false;
		}
	}
}
