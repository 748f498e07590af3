/*
 * Keeps only the map areas near the scrolled view populated: after a drag, OnDragFinished turns
 * the grid's vertical offset into a window of area numbers, and Init hides the areas outside it,
 * reshows built ones and builds empty ones.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework.Data;

public class MapWindowLoader : MonoBehaviour 
{
	public UIScrollView _mapGrid;
	
	void Start () 
	{
		_mapGrid.onDragFinished = OnDragFinished;
	}
	
	public void Init(int startArea, int endArea)
	{
		List<int> mapIDList = new List<int>();
		int lastArea = LevelDataManager.GetLastAreaID();
		GameObject item;
		
		MapLevelInit init;
		for (int i = startArea; i <= endArea; i++)
		{
			// Window bounds below 1 or past the last area are dropped, so a window of 0 to 2 keeps
			// areas 1 and 2.
			if (i >= 1 && i <= lastArea)
			{
				mapIDList.Add(i);
			}
		}
		
		for (int i = 1; i <= lastArea; i++)
		{
			item = _mapGrid.transform.FindChild("Grid/" + i).gameObject;
			init = item.GetComponentInChildren<MapLevelInit>();
			if (init == null) continue;
			if (!mapIDList.Contains(i))
			{
				init.Hide();
				continue;
			}
			// Children mean the node was built before, so it is only reshown, not initialized
			// again.
			if (init.goLevelNode.transform.childCount > 0)
			{
				if (!init.goLevelNode.activeInHierarchy)
				{
					init.Show();
				}
				continue;
			}
			init.goLevelNode.SetActive(true);
			init.Init(i);
		}
	}
	
	public void OnDragFinished()
	{
		// Scroll offset in map spacings; the grid moves vertically, so y is used.
		float curY = Mathf.Abs(_mapGrid.transform.localPosition.y) / BallGameDefine.MapSpace;
		
		int centerArea = Mathf.RoundToInt(curY) + 1;
		int startArea = centerArea - 1;
		int endArea = centerArea + 1;
		// Widen the window on the side the view is leaning toward; e.g. curY 2.3 gives center 3,
		// areas 2 to 4, then end becomes 5.
		if (centerArea > curY + 1f)
		{
			// A curY of 2.7 gives center 4, so areas 3 to 5 become 2 to 5.
			startArea -= 1;
		}
		else if (centerArea < curY + 1f)
		{
			endArea += 1;
		}
		
		Init(startArea, endArea);
	}
	
	void Update()
	{
		// Clamps the grid so it cannot scroll above y -10.
		if (_mapGrid.transform.localPosition.y > -10f)
		{
			Vector3 pos = _mapGrid.transform.localPosition;
			_mapGrid.transform.localPosition = new Vector3(pos.x, -10f, pos.z);
			_mapGrid.GetComponent<UIPanel>().clipOffset = new Vector2(pos.x, 10f);
		}
	}
}
