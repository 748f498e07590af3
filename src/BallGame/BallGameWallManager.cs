/*
 * Positions the ball game's wall layouts for the current city. Init records the starting local
 * positions of the walls and spawn points once, hides the normal, multi-spawn and gravity wall
 * groups, then shows the one matching the requested type. The multi-spawn and gravity types then
 * move pieces according to that city's table row. MoveWallByCurrentMission reads the city's
 * BallEnter value as "columns|rows" and shifts walls from their restored origins, and GetSpawnPos
 * reads the same value to pick the matching spawn point.
 */
using UnityEngine;

namespace BallGame{
	public class BallGameWallManager : MonoBehaviour {
		public GameObject normalWalls;
		public GameObject multiSpawnWalls;
		public GameObject gravityWalls;
		public Transform singleWallA;
		public Transform multiWallA;
		public Transform singleWallB;
		public Transform multiWallB;
		public Transform singleSpawnPoint;
		public Transform multiSpawnPoint;
		public Transform singleWallC;
		public Transform multiWallC;
		public Transform multiWallD;
		public Transform singleWallD;
		public Transform gravityTopWall;
		public Transform gravitySpawnPoint;
		/// <summary>
		/// Set by Init. MoveWallByCurrentMission can change it to NormalWalls through a nested Init
		/// when the city has no layout.
		/// </summary>
		public BallGameWallType wallType;
		public GameObject mExitGuideObj;
		public GameObject mSecondExitGuideObj;
		public GameObject mThirdExitGuideObj;
		/// <summary>
		/// Starting local positions captured by SaveWallOrigins. Every move is computed from these,
		/// so repeated Inits do not stack offsets.
		/// </summary>
		private Vector3 singleWallAOrigin;
		private Vector3 multiWallAOrigin;
		private Vector3 singleWallBOrigin;
		private Vector3 multiWallBOrigin;
		private Vector3 singleWallCOrigin;
		private Vector3 multiWallCOrigin;
		private Vector3 singleSpawnPointOrigin;
		private Vector3 multiSpawnPointOrigin;
		private Vector3 gravityTopWallOrigin;
		private Vector3 multiWallDOrigin;
		private Vector3 singleWallDOrigin;
		public void Init(BallGameWallType type){
			wallType=type;
			// Runs before any group is moved, so the first call records the positions set in the
			// scene.
			SaveWallOrigins();
			normalWalls.SetActive(false);
			gravityWalls.SetActive(false);
			multiSpawnWalls.SetActive(false);
			// NormalWalls keeps the scene positions. A type not listed here leaves all three
			// groups hidden.
			switch(type){
				case BallGameWallType.MultiSpawnWalls:
					multiSpawnWalls.SetActive(true);
					MoveWallByCurrentMission();
					break;
				case BallGameWallType.GravityWalls:
					gravityWalls.SetActive(true);
					InitToGravityWall();
					break;
				case BallGameWallType.NormalWalls:
					normalWalls.SetActive(true);
					break;
			}
		}
		public Vector3 GetSpawnPos(){
			if(wallType==BallGameWallType.MultiSpawnWalls){
				int cityId=BallGameManager.Instance.mBallGameData.cityIdGet;
				Framework.Data.Tab_FubenCity city=Framework.Data.DataTable.GetFubenCityByID(cityId);
				// This uses the same test as MoveWallByCurrentMission: more than one column uses
				// the multi spawn point, otherwise the single one. For example, "3|5" gives the
				// multi point.
				if(int.Parse(city.BallEnter.Split(new char[]{'|'})[0])>1){
					return multiSpawnPoint.localPosition;
				}
				return singleSpawnPoint.localPosition;
			}
			if(wallType==BallGameWallType.GravityWalls){
				return gravitySpawnPoint.localPosition;
			}
			// For normal walls, the fallback is the spawn manager's own local position.
			return BallGameManager.Instance.mBallGameSceneManager.m_SpawnManager.transform.localPosition;
		}
		private void MoveWallByCurrentMission(){
			// Undoes the previous city's shifts before this city's are applied.
			RestoreWallOrigins();
			int cityId=BallGameManager.Instance.mBallGameData.cityIdGet;
			Framework.Data.Tab_FubenCity city=Framework.Data.DataTable.GetFubenCityByID(cityId);
			// "-1" means no multi-spawn layout. Init is re-entered as NormalWalls, which hides the
			// multi-spawn group again and shows the normal one.
			if(city.BallEnter=="-1"){
				Init(BallGameWallType.NormalWalls);
				return;
			}
			string[] layout=city.BallEnter.Split(new char[]{'|'});
			int columns=int.Parse(layout[0]);
			int rows=int.Parse(layout[1]);
			// In a full-width layout, the whole multi-spawn set drops by the rows missing from
			// BoxRowCount. For example, one row fewer lowers it by one RowHeight.
			if(columns>=BallGameDefine.ItemPerRow){
				float rowOffset=(BallGameDefine.BoxRowCount-rows)*BallGameDefine.RowHeight;
				multiSpawnPoint.localPosition=new Vector3(multiSpawnPointOrigin.x,multiSpawnPointOrigin.y-rowOffset,multiSpawnPointOrigin.z);
				multiWallA.localPosition=new Vector3(multiWallAOrigin.x,multiWallAOrigin.y-rowOffset,multiWallAOrigin.z);
				multiWallB.localPosition=new Vector3(multiWallBOrigin.x,multiWallBOrigin.y-rowOffset,multiWallBOrigin.z);
				multiWallC.localPosition=new Vector3(multiWallCOrigin.x,multiWallCOrigin.y-rowOffset,multiWallCOrigin.z);
				multiWallD.localPosition=new Vector3(multiWallDOrigin.x,multiWallDOrigin.y-rowOffset,multiWallDOrigin.z);
			}
			else if(columns>1){
				float columnOffset=(BallGameDefine.ItemPerRow-columns)*BallGameDefine.ColumnWidth;
				multiWallB.localPosition=new Vector3(multiWallBOrigin.x-columnOffset,multiWallBOrigin.y,multiWallBOrigin.z);
				multiWallC.localPosition=new Vector3(multiWallCOrigin.x-columnOffset,multiWallCOrigin.y,multiWallCOrigin.z);
				multiWallD.localPosition=new Vector3(multiWallDOrigin.x-columnOffset,multiWallDOrigin.y,multiWallDOrigin.z);
				multiSpawnPoint.localPosition=new Vector3(multiSpawnPointOrigin.x-columnOffset,multiSpawnPointOrigin.y,multiSpawnPointOrigin.z);
			}
			else{
				float rowOffset=(BallGameDefine.BoxRowCount-rows)*BallGameDefine.RowHeight;
				singleSpawnPoint.localPosition=new Vector3(singleSpawnPointOrigin.x,singleSpawnPointOrigin.y-rowOffset,singleSpawnPointOrigin.z);
				singleWallA.localPosition=new Vector3(singleWallAOrigin.x,singleWallAOrigin.y-rowOffset,singleWallAOrigin.z);
				singleWallB.localPosition=new Vector3(singleWallBOrigin.x,singleWallBOrigin.y-rowOffset,singleWallBOrigin.z);
				singleWallC.localPosition=new Vector3(singleWallCOrigin.x,singleWallCOrigin.y-rowOffset,singleWallCOrigin.z);
				singleWallD.localPosition=new Vector3(singleWallDOrigin.x,singleWallDOrigin.y-rowOffset,singleWallDOrigin.z);
			}
		}
		private void InitToGravityWall(){
			int gravity=Framework.Data.DataTable.GetFubenCityByID(BallGameManager.Instance.mBallGameData.cityIdGet).BallDropType;
			// With BallDropType zero or below, the height is GravityWallHeight less 620, scaled by
			// 0.01. A height of 1000 would give 3.8.
			float topHeight=(float)((BallGameDefine.GravityWallHeight-620f)*0.01);
			if(gravity>0){
				topHeight=10f;
			}
			// Only y changes. gravityTopWall is not in RestoreWallOrigins because this line sets
			// it absolutely.
			gravityTopWall.localPosition=new Vector3(gravityTopWallOrigin.x,topHeight,gravityTopWallOrigin.z);
		}
		private void RestoreWallOrigins(){
			singleWallA.localPosition=singleWallAOrigin;
			multiWallA.localPosition=multiWallAOrigin;
			singleWallB.localPosition=singleWallBOrigin;
			multiWallB.localPosition=multiWallBOrigin;
			singleWallC.localPosition=singleWallCOrigin;
			multiWallC.localPosition=multiWallCOrigin;
			multiWallD.localPosition=multiWallDOrigin;
			singleWallD.localPosition=singleWallDOrigin;
			singleSpawnPoint.localPosition=singleSpawnPointOrigin;
			multiSpawnPoint.localPosition=multiSpawnPointOrigin;
		}
		private void SaveWallOrigins(){
			// A nonzero singleWallA origin marks the origins as already saved. Later calls keep
			// the first capture, so shifted positions are not taken as origins.
			if(singleWallAOrigin!=Vector3.zero){
				return;
			}
			singleWallAOrigin=singleWallA.localPosition;
			multiWallAOrigin=multiWallA.localPosition;
			singleWallBOrigin=singleWallB.localPosition;
			multiWallBOrigin=multiWallB.localPosition;
			singleWallCOrigin=singleWallC.localPosition;
			multiWallCOrigin=multiWallC.localPosition;
			multiWallDOrigin=multiWallD.localPosition;
			singleWallDOrigin=singleWallD.localPosition;
			singleSpawnPointOrigin=singleSpawnPoint.localPosition;
			multiSpawnPointOrigin=multiSpawnPoint.localPosition;
			gravityTopWallOrigin=gravityTopWall.localPosition;
		}
	}
}
