/*
 * Sets up one map region from its area table row: unfinished regions show the back and highlight
 * sprites, while finished ones hide them and load the region prefab under Region_Refer.
 */
using UnityEngine;
using Framework.Data;

public class MapRegion : MonoBehaviour 
{
	public GameObject Region_Back;
	public GameObject Region_Yellow;
	public GameObject Region_Light;
	public Transform Region_Refer;
	
	public void Init(int regionId, bool isFinished)
	{
		Tab_FubenArea data = DataTable.GetFubenAreaByID(regionId);
		
		Region_Back.SetActive(!isFinished);
		Region_Yellow.SetActive(!isFinished);
		Region_Light.SetActive(!isFinished);
		
		if (!isFinished)
		{
			Region_Back.GetComponent<UISprite>().spriteName = data.img;
			Region_Yellow.GetComponent<UISprite>().spriteName = data.jointimg;
			return;
		}
		
		GameObject go = Game.ResourceMgr.LoadPrefab(data.prefabimg);
		go.transform.parent = Region_Refer;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		
		// Levels are built only near the last entered area; for example, a last area of 5 builds
		// regions 3 to 7.
		if(Mathf.Abs(regionId - LevelDataManager.GetLastEnterArea()) <= 2 )
		{
			go.GetComponent<MapLevelInit>().Init(regionId);
		}
	}
}
