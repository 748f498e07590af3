/*
 * Holds the state of one ball-chaining level: the balls the player has selected, the moves used
 * against a table-driven limit, fire-ball counts per move, and cached drop-index lists. Selection
 * calls (add, remove, reorder, range checks, pruning) build up the ordered ballsInSelect list
 * while the player drags. SaveSelectedBall then decides whether the chain fires, handles colour
 * balls, counts a move and hands a copy of the list to the save manager. Scene queries walk the
 * direct children of the spawn manager or the map root, and the table-backed getters read the city
 * row for cityId. Init must succeed first, and Destroy resets the counters, caches and selection.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework.Data;

namespace BallGame
{
	/// <summary>
	/// Plain data and logic object. The per-city values it exposes are looked up in DataTable on
	/// every read rather than copied at Init.
	/// </summary>
	public class BallGameData
	{
		/// <summary>
		/// Must be assigned before Init, which calls its Init with this object. Every OnXSaved
		/// callback below forwards to it, and Destroy calls its Destroy.
		/// </summary>
		public BallGameTypeManager fubenManager;
		
		/// <summary>
		/// Backing field for HasSpecialBallSelected. In this class only RemoveBallFromSelectedList
		/// recomputes it; other writes come through the public setter.
		/// </summary>
		bool b_HasSpecialBallSelected;
		
		// 已经被选中的球列表
		List<BallObjectBase> ballsInSelect = new List<BallObjectBase>();
		
		/// <summary>
		/// Filled only through AddSavedBallByCross, which never allocates it. It must be assigned
		/// elsewhere before a cross adds to it, and neither Init nor Destroy clears it.
		/// </summary>
		public List<BallObjectBase> savedBalls;
		/// <summary>
		/// Same contract as savedBalls, filled by AddBarriersByCross.
		/// </summary>
		public List<BarrierBase> savedBarriers;
		/// <summary>
		/// Lazy cache built by GetBallTypeByIndexRange. Init and Destroy set it to null so the next
		/// call parses the new city's row.
		/// </summary>
		public List<int> iceBallIndexes;
		public List<int> timeBallIndexes;
		
		// 每次操作被收集的火焰球数量
		Dictionary<int , int> firedBallCountByMove = new Dictionary<int, int>();
		
		/// <summary>
		/// Added to the table's Time in TotalTimesGet. BuyExtraTimes raises it, and Init and
		/// Destroy put it back to 0.
		/// </summary>
		public int extralTimes = 0;//额外购买次数
		
		
		/// <summary>
		/// Number of counted moves. It is compared against TotalTimesGet and also used as the key
		/// of firedBallCountByMove, so fire counts are grouped by the move in which they happened.
		/// </summary>
		int usedTimes = 0;						// 已经使用次数
		
		/// <summary>
		/// Written only by GetBlockMap. Init and Destroy leave it as it is.
		/// </summary>
		public int obstacleDefense;
		
		public bool IsPlaying = false;					// 游戏进行中
		
		public int lastFiredBall = -1;					// 上次蔓延火焰的火焰球ID
		
		public int fireBlockFireLevel = -1;						// 火焰块点燃小球时的火焰等级
		
		int cityId = 0;						//当前城市ID
		
		/// <summary>
		/// Every table-backed property reads the city row through this value, so it must hold an ID
		/// that DataTable knows.
		/// </summary>
		public int cityIdGet{
			get{ return cityId; }
			private set{ cityId = value; }
		}
		
		
		/// <summary>
		/// Returns false without changing any state when the ID is negative or has no table row, so
		/// the previous level's data stays. On success it resets counters, selection and caches,
		/// then lets fubenManager initialise.
		/// </summary>
		public bool Init(int cityId)
		{
			if(cityId < 0 || DataTable.GetFubenCityByID(cityId) == null)
			{
				Game.LogError("Ball Game Fuben City ID Wrong : " + cityId.ToString());
				return false;
			}
			// Set before fubenManager.Init runs, so anything that manager reads from this object
			// during Init sees the new city.
			cityIdGet = cityId;
			
			usedTimesGet = 0;
			CanOpenSelectedBox = true;
			
			extralTimes = 0;
			
			// Clearing the per-move fire counts matters because usedTimes restarts at 0, and old
			// keys would otherwise match the new moves.
			firedBallCountByMove.Clear();
			ballsInSelect.Clear();
			
			// Setting the caches to null makes the next GetBallTypeByIndexRange call re-parse the
			// table for the new city.
			iceBallIndexes = null;
			
			timeBallIndexes = null;
			
			this.fubenManager.Init(this);
			
			return true;
		}
		
		public bool HasSpecialBallSelected{
			get{
				return this.b_HasSpecialBallSelected;
			}
			set{
				this.b_HasSpecialBallSelected = value;
			}
		}
		
		bool b_CanOpenSelectedBox;
		
		/// <summary>
		/// The getter is sticky. Once usedTimes reaches TotalTimesGet it writes false into the
		/// field, so a later rise in TotalTimesGet (from buying times) does not reopen it until
		/// someone sets true. For example, with Time 10 and 10 moves used it reads false.
		/// </summary>
		public bool CanOpenSelectedBox{
			get{
				if(this.usedTimesGet >= this.TotalTimesGet)
				{
					this.b_CanOpenSelectedBox = false;
				}
				return this.b_CanOpenSelectedBox;
			}
			set{
				this.b_CanOpenSelectedBox = value;
			}
		}
		
		/// <summary>
		/// 当小球被选中的时候对数据进行记录
		/// </summary>
		public void AddBallToSelectedList(BallObjectBase ballSelected)
		{
			// The Contains check stops duplicates. Insertion order is kept, and it matters to
			// GetSelectedBallColor (the first non-colour ball wins) and to CheckIfBigCross, which
			// uses indexes 0 to 3.
			if(this.ballsInSelect.Contains(ballSelected) == false)
			{
				this.ballsInSelect.Add(ballSelected);
			}
		}
		
		/// <summary>
		/// 当小球被取消选中的时候进行数据恢复
		/// </summary>
		public void RemoveBallFromSelectedList(BallObjectBase ballUnselected)
		{
			if(this.ballsInSelect.Contains(ballUnselected))
			{
				this.ballsInSelect.Remove(ballUnselected);
			}
			// Only the removal of a Cross or Bomb ball can change HasSpecialBallSelected. Removing
			// anything else returns early and leaves the flag unchanged.
			if(ballUnselected.GetObjectType() != ObjectType.Ball)
			{
				return;
			}
			var unselectedType = (ballUnselected as BallBase).GetBallType();
			if(unselectedType != BallType.Cross && unselectedType != BallType.Bomb)
			{
				return;
			}
			// Rescans what is left: any remaining Ball-typed Cross or Bomb keeps the flag true. If
			// none is left it becomes false.
			foreach(var ball in ballsInSelect)
			{
				if(ball.GetObjectType() != ObjectType.Ball)
				{
					continue;
				}
				var ballType = (ball as BallBase).GetBallType();
				if(ballType == BallType.Cross || ballType == BallType.Bomb)
				{
					this.HasSpecialBallSelected = true;
					return;
				}
			}
			this.HasSpecialBallSelected = false;
		}

		/// <summary>
		/// 当前被选中的小球个数
		/// </summary>
		public int SelectedBallCount{
			get{
				return this.ballsInSelect.Count;
			}
		}
		
		/// <summary>
		/// 取消选中没有相邻小球的小球
		/// </summary>
		public void CheckSelectedBall()
		{
			// With zero or one ball there is no pair to test. Guide levels never prune.
			if(this.ballsInSelect.Count <= 1)
			{
				return;
			}
			if(BallGameManager.Instance.mIsGuideLevel)
			{
				return;
			}
			float compareDis = BallGameDefine.BallGeneralSize;
			
			// For each ball i, it looks for any other selected ball j closer than the threshold. A
			// ball with no such neighbour gets Selected set to false. Walking from the end keeps
			// lower indexes valid if that setter changes the list.
			for(int i = this.ballsInSelect.Count - 1; i >= 0; i--)
			{
				bool b_HasNeighbour = false;
				for(int j = this.ballsInSelect.Count - 1; j >= 0; j--)
				{
					// Reset on every pair so that a block threshold chosen for one pair does not
					// carry over to the next.
					compareDis = BallGameDefine.BallGeneralSize;
					if(i == j)
					{
						continue;
					}
					// A null entry ends the whole check at once, leaving later-tested balls
					// unpruned.
					if(this.ballsInSelect[i] == null)
					{
						return;
					}
					if(this.ballsInSelect[j] == null)
					{
						return;
					}
					if(this.ballsInSelect[i].GetObjectType() == ObjectType.Block || this.ballsInSelect[j].GetObjectType() == ObjectType.Block)
					{
						compareDis = BallGameDefine.BallBlockSize;
					}
					// The Vector3 positions are converted to Vector2, so z is ignored and only
					// on-screen distance counts.
					if(Vector2.Distance(this.ballsInSelect[i].transform.position , this.ballsInSelect[j].transform.position) < compareDis)
					{
						b_HasNeighbour = true;
						break;
					}
				}
				if(b_HasNeighbour == false)
				{
					// Unselecting is handed to the ball itself; this method does not touch
					// ballsInSelect directly.
					this.ballsInSelect[i].Selected = false;
				}
			}
		}
		
		/// <summary>
		/// 判断一个小球能否加入当前的选择
		/// </summary>
		public bool CheckIfCanSelected(BallObjectBase ballSelected)
		{
			// In guide mode only guide balls are accepted, and only once CurrGuideState is
			// past ShowBallMask. Outside guide mode an empty selection always returns false.
			var manager = BallGameManager.Instance;
			if(manager.mIsGuideLevel)
			{
				if(!manager.mGuideManager.CheckBallIsGuideBall(ballSelected))
				{
					return false;
				}
				
				if(manager.mGuideManager.CurrGuideState <= BallGameGuideStep.ShowBallMask)
				{
					return false;
				}
				return true;
			}
			// The candidate must lie within range of at least one selected ball. For example, with
			// a red ball selected, an adjacent red ball passes by the colour match, while an
			// adjacent blue one passes only if it is a ColorBall or if the single selected ball is
			// a ColorBall.
			for(int i = 0; i < this.SelectedBallCount; i++)
			{
				float compareDis = BallGameDefine.BallGeneralSize;
				
				if(ballSelected.GetObjectType() == ObjectType.Block || this.ballsInSelect[i].GetObjectType() == ObjectType.Block)
				{
					compareDis = BallGameDefine.BallBlockSize;
				}
				if(ballSelected == null)
				{
					continue;
				}
				if(this.ballsInSelect[i] == null)
				{
					continue;
				}
				if(Vector2.Distance(ballSelected.transform.position , this.ballsInSelect[i].transform.position) >= compareDis)
				{
					continue;
				}
				// A ColorBall can join any chain it touches, whatever the chain's colour.
				if(ballSelected is ColorBall)
				{
					return true;
				}
				if(ballSelected.CurrentColor == GetSelectedBallColor())
				{
					return true;
				}
				// A chain that so far holds only one ColorBall accepts any adjacent colour. After
				// that, the colour comes from the first non-colour ball.
				if(this.SelectedBallCount == 1 && this.ballsInSelect[0] is ColorBall)
				{
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// 检查当前的鼠标位置是否脱离开选中的范围
		/// </summary>
		public bool CheckIfMouseOutRange(Vector3 pos)
		{
			// Guide levels never report the pointer as out of range, and with nothing selected
			// there is nothing to leave.
			if(BallGameManager.Instance.mIsGuideLevel)
			{
				return false;
			}
			if(this.SelectedBallCount <= 0)
			{
				return false;
			}
			// Returns false as soon as pos is within BallTouchSize of any live selected ball. Only
			// after every entry has been checked does it clear the selection, block the box and
			// return true.
			int i = 0;
			do{
				if(i >= this.SelectedBallCount)
				{
					this.ClearSelect();
					this.CanOpenSelectedBox = false;
					
					return true;
				}
				// Null or destroyed entries are skipped rather than treated as out of range.
				if(this.ballsInSelect[i] == null)
				{
					i++;
					continue;
				}
				if(this.ballsInSelect[i].gameObject == null)
				{
					i++;
					continue;
				}
				if(Vector2.Distance(pos , this.ballsInSelect[i].transform.position) < BallGameDefine.BallTouchSize)
				{
					return false;
				}
				i++;
			}
			while(true);
		}
		
		/// <summary>
		/// 清除当前选中的状态
		/// </summary>
		public void ClearSelect()
		{
			// Unselects from the end to the start, then empties the list, so the list ends empty
			// whether or not the Selected setter removes entries.
			int i = this.ballsInSelect.Count - 1;
			do{
				if(i < 0)
				{
					this.ballsInSelect.Clear();
					return;
				}
				// Every entry is dereferenced here, so the list must not hold null at this point.
				this.ballsInSelect[i].Selected = false;
				
				i--;
			}
			while(true);
		}
		
		/// <summary>
		/// 保存被选中的小球
		/// </summary>
		public void SaveSelectedBall()
		{
			// Each early return below leaves the selection untouched and consumes no move.
			var manager = BallGameManager.Instance;
			
			if(ballsInSelect.Count <= 0)
			{
				return;
			}
			
			// In the props guide, a single picked ball goes to the guide manager instead of being
			// saved or counted.
			if(ballsInSelect.Count == 1 && manager.mIsGuideLevel && manager.mGuideManager.IsPropsGuideMode())
			{
				manager.mGuideManager.OnPropsGuideUseOn(ballsInSelect[0]);
				return;
			}
			
			if(ballsInSelect.Count == 1)
			{
				// 单个小球只有炸弹和十字可以被触发
				if(!(ballsInSelect[0] is BombBall) && !(ballsInSelect[0] is CrossBall))
				{
					return;
				}
			}
			else if(ballsInSelect.Count == 2)
			{
				// Two balls fire only when one of them is a ColorBall. Three or more always go on
				// to be saved.
				if(this.HasColorBallSelected() == false)
				{
					return;
				}
			}
			
			// The guide hook runs only after the size checks, so it sees only chains that will
			// actually fire.
			if(manager.mIsGuideLevel)
			{
				manager.mGuideManager.OnGuideBallSaved();
			}
			
			// Captured before the colour-ball handling. It decides below whether a move is used,
			// and a single bomb or cross (count 1) fires without using one.
			int count = ballsInSelect.Count;
			
			var colorBalls = this.GetBallInSelectionByType<ColorBall>(typeof(ColorBall));
			
			// Two or more colour balls clear the board. Every spawned ball except colour, glass,
			// ice and fire balls is pushed to the save manager, and then every jelly cube, since
			// None matches jelly of any colour.
			if(colorBalls.Count >= 2)
			{
				// 多个存档球 收集界面上的全部小球
				var container = manager.mBallGameSceneManager.m_SpawnManager.transform;
				// Walks the children backwards, so if pushing detaches a child, the remaining
				// lower indexes still point at unvisited balls.
				for(int i = container.childCount - 1; i >= 0; i--)
				{
					var ball = container.GetChild(i).GetComponent<BallBase>();
					var ballType = ball.GetBallType();
					if(ballType == BallType.ColorBall
						|| ballType == BallType.Glass
						|| ballType == BallType.IceBall
						|| ballType == BallType.FireBall)
					{
						continue;
					}
					manager.mSaveManager.PushBallToSave(ball , SaveCauseFactor.ColorBall , true);
				}
				
				// Jelly cubes are saved at once, while the spawned balls above go through
				// PushBallToSave.
				var jellyCubes = GetJellyCubeByColor(ObjectColor.None);
				for(int i = jellyCubes.Count - 1; i >= 0; i--)
				{
					manager.mSaveManager.PushBallToSaveImmediately(jellyCubes[i] , SaveCauseFactor.ColorBall);
				}
			}
			else if(colorBalls.Count == 1)
			{
				// A single colour ball first spreads any selected bomb or cross to its colour. It
				// then takes the chain's colour as its saveColor.
				ConvertBallBySavedColorBall();
				
				// If every live entry is a ColorBall, this is None and the method returns before
				// counting a move or saving anything.
				var selectedColor = GetSelectedBallColor();
				if(selectedColor == ObjectColor.None)
				{
					return;
				}
				colorBalls[0].saveColor = selectedColor;
			}
			
			// For example, a lone bomb leaves usedTimes unchanged, while a chain of three red
			// balls adds one move.
			if(count != 1)
			{
				this.IncreaseTimes();
			}
			
			// A new list is handed over, so later changes to ballsInSelect, such as ClearSelect,
			// do not alter what the save manager holds.
			manager.mSaveManager.SaveSelectedBall(new List<BallObjectBase>(ballsInSelect));
		}
		
		/// <summary>
		/// 根据选中小球中的存档小球颜色，来转化小球
		/// </summary>
		public void ConvertBallBySavedColorBall()
		{
			// A selected bomb takes priority over a cross. The colour comes from the first one
			// found. Every spawned ball of that colour except ColorBall, BombBall and, for a cross,
			// CrossBall is replaced by a new object, and one General ball is spawned per replacement.
			int spawnCount = 0;
			var selectedBombs = this.GetBallInSelectionByType<BombBall>(typeof(BombBall));
			var selectedCrosses = this.GetBallInSelectionByType<CrossBall>(typeof(CrossBall));
			
			if(selectedBombs.Count > 0)
			{
				// 把与炸弹相同颜色的小球全部转换为炸弹
				var bombColor = selectedBombs[0].CurrentColor;
				// Scans every spawned ball of the bomb's colour, selected or not. For example, a
				// red bomb with four red general balls on the board converts all four and later
				// spawns four General balls.
				List<BallObjectBase> sameColorBalls = this.GetBallInSpawnByColor(bombColor);
				for(int i = sameColorBalls.Count - 1; i >= 0; i--)
				{
					if(sameColorBalls[i] is ColorBall)
					{
						continue;
					}
					if(sameColorBalls[i] is BombBall)
					{
						continue;
					}
					// A selected ball is replaced in ballsInSelect by its new object, so the save
					// that follows acts on the converted ball.
					if(ballsInSelect.Contains(sameColorBalls[i]))
					{
						ballsInSelect.Remove(sameColorBalls[i]);
						var npc = this.ConvertBallType(sameColorBalls[i].gameObject , BallType.Bomb , bombColor , -1);
						ballsInSelect.Add(npc.GetComponent<BallObjectBase>());
					}
					else
					{
						this.ConvertBallType(sameColorBalls[i].gameObject , BallType.Bomb , bombColor , -1);
					}
					// Counted per converted ball, so the board is refilled by the same number.
					spawnCount++;
				}
			}
			else if(selectedCrosses.Count > 0)
			{
				// 把与十字相同颜色的小球全部转换为十字
				CrossBallType crossType = CrossBallType.LittleCross;
				// One big cross anywhere in the selection makes every converted cross big.
				if(CheckHasBigCrossInSelection())
				{
					crossType = CrossBallType.BigCross;
				}
				var crossColor = selectedCrosses[0].CurrentColor;
				List<BallObjectBase> sameColorBalls = this.GetBallInSpawnByColor(crossColor);
				for(int i = sameColorBalls.Count - 1; i >= 0; i--)
				{
					if(sameColorBalls[i] is ColorBall)
					{
						continue;
					}
					if(sameColorBalls[i] is BombBall)
					{
						continue;
					}
					if(sameColorBalls[i] is CrossBall)
					{
						continue;
					}
					if(ballsInSelect.Contains(sameColorBalls[i]))
					{
						ballsInSelect.Remove(sameColorBalls[i]);
						var npc = this.ConvertBallType(sameColorBalls[i].gameObject , BallType.Cross , crossColor , (int)crossType);
						ballsInSelect.Add(npc.GetComponent<BallObjectBase>());
					}
					else
					{
						this.ConvertBallType(sameColorBalls[i].gameObject , BallType.Cross , crossColor , (int)crossType);
					}
					spawnCount++;
				}
			}
			
			// Refills the spawner with plain balls. The originals were marked saved by
			// ConvertBallType.
			if(spawnCount > 0)
			{
				BallGameManager.Instance.mBallGameSceneManager.m_SpawnManager.SpawnBallsByType(BallType.General , spawnCount , null);
			}
		}
		
		/// <summary>
		/// 检查是否选中了小球中包含大十字
		/// </summary>
		public bool CheckHasBigCrossInSelection()
		{
			// Balls that are not CrossBall are skipped through the as-cast. It returns on the
			// first big cross found.
			for(int i = 0;i < this.ballsInSelect.Count; i++)
			{
				if(this.ballsInSelect[i] as CrossBall == null)
				{
					continue;
				}
				
				if((this.ballsInSelect[i] as CrossBall).GetCrossBallType()== CrossBallType.BigCross)
				{
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// 根据类型获取被选中的对应类型的列表
		/// </summary>
		public List<T> GetBallInSelectionByType<T>(System.Type type) where T : BallObjectBase
		{
			// Matches the exact type or any subclass, in selection order. Callers here pass
			// typeof(T), so the as-cast succeeds for each match.
			List<T> ballsRetBase = new List<T>();
			
			for (int i = 0; i < ballsInSelect.Count;i++)
			{
				// GetType is the runtime type, so a subclass instance is caught by the
				// IsSubclassOf test.
				if((ballsInSelect[i].GetType() == type) || (ballsInSelect[i].GetType().IsSubclassOf(type)))
				{
					ballsRetBase.Add(ballsInSelect[i] as T);
				}
			}
			
			return ballsRetBase;
		}
		
		/// <summary>
		/// 根据类型获取已生成的小球
		/// </summary>
		public List<T> GetBallInSpawnByType<T>(System.Type type) where T : BallObjectBase
		{
			// Only direct children of the spawn manager are scanned. The System.Type argument can
			// narrow the result further than T.
			List<T> ballsRetBase = new List<T>();
			
			var container = BallGameManager.Instance.mBallGameSceneManager.m_SpawnManager.gameObject;
			
			var count = container.transform.childCount;
			
			for (int i = 0; i < count; i++)
			{
				var child = container.transform.GetChild(i);
				
				var childBall = child.GetComponent<T>();
				if(childBall != null)
				{
					// Children without a T component are skipped before the type test.
					if((childBall.GetType() == type) || (childBall.GetType().IsSubclassOf(type)))
					{
						ballsRetBase.Add(childBall);
					}
				}
			}
			
			return ballsRetBase;
		}
		
		/// <summary>
		/// 获取小球中除了指定类型以外的小球列表
		/// </summary>
		public List<BallObjectBase> GetBallInSpawnExceptTypeList(List<System.Type> exceptTypes)
		{
			// A child is kept unless its type equals or derives from any excluded type. An empty
			// exclude list returns every child with a BallObjectBase.
			List<BallObjectBase> ballsRetBase = new List<BallObjectBase>();
			
			var container = BallGameManager.Instance.mBallGameSceneManager.m_SpawnManager.gameObject;
			
			var count = container.transform.childCount;
			
			for (int i = 0; i < count; i++)
			{
				var child = container.transform.GetChild(i);
				
				var childBall = child.GetComponent<BallObjectBase>();
				if(childBall != null)
				{
					bool b_IsType = true;
					// Breaks on the first excluded type, since one match is enough to drop the
					// child.
					foreach(var type in exceptTypes)
					{
						if((childBall.GetType() == type) || (childBall.GetType().IsSubclassOf(type)))
						{
							b_IsType = false;
							break;
						}
					}
					if(b_IsType)
					{
						ballsRetBase.Add(childBall);
					}
				}
			}
			
			return ballsRetBase;
		}
		
		/// <summary>
		/// 获取一个指定颜色的小球列表
		/// </summary>
		public List<BallObjectBase> GetBallInSpawnByColor(ObjectColor color)
		{
			// Scans spawner children in order. Passing None returns the balls whose own colour is
			// None, which AutoSave compares with the child count.
			List<BallObjectBase> ballsRetBase = new List<BallObjectBase>();
			
			var container = BallGameManager.Instance.mBallGameSceneManager.m_SpawnManager.gameObject;
			
			var count = container.transform.childCount;
			
			for (int i = 0; i < count; i++)
			{
				var child = container.transform.GetChild(i);
				
				var childBall = child.GetComponent<BallObjectBase>();
				
				// Reads CurrentColor straight from GetComponent, so every spawner child is
				// expected to carry a BallObjectBase.
				if(childBall.CurrentColor == color)
				{
					ballsRetBase.Add(childBall);
				}
			}
			
			return ballsRetBase;
		}
		
		/// <summary>
		/// 根据颜色来获取场景中所有存在的果冻的列表
		/// </summary>
		public List<BallObjectBase> GetJellyCubeByColor(ObjectColor color)
		{
			// Jelly cubes live under goMapRoot, not the spawner. None returns every jelly
			// regardless of colour.
			List<BallObjectBase> ballsRetBase = new List<BallObjectBase>();
			
			var container = BallGameManager.Instance.mBallGameSceneManager.goMapRoot;
			
			var count = container.transform.childCount;
			
			for (int i = 0; i < count; i++)
			{
				var child = container.transform.GetChild(i);
				
				var childBall = child.GetComponent<BallObjectBase>();
				if((childBall as JellyCube) != null)
				{
					if(color == ObjectColor.None)
					{
						ballsRetBase.Add(childBall);
					}
					else if(childBall.CurrentColor == color)
					{
						ballsRetBase.Add(childBall);
					}
				}
			}
			
			return ballsRetBase;
		}
		
		/// <summary>
		/// 获取指定位置附近的冰块列表
		/// </summary>
		public List<IceCube> GetNearestIceCubeList(Vector3 checkPoint)
		{
			// Looks only under goMapRoot and only at IceCube components. Distance is measured in
			// 2D against BallIceCheckSize.
			List<IceCube> ballsRetBase = new List<IceCube>();
			
			var container = BallGameManager.Instance.mBallGameSceneManager.goMapRoot;
			
			var count = container.transform.childCount;
			
			for (int i = 0; i < count; i++)
			{
				var child = container.transform.GetChild(i);
				
				var childBall = child.GetComponent<BallObjectBase>();
				if((childBall as IceCube) != null)
				{
					// The comparison is strict, so a cube exactly BallIceCheckSize away is not
					// included.
					if(Vector2.Distance(childBall.transform.position , checkPoint) < BallGameDefine.BallIceCheckSize)
					{
						ballsRetBase.Add(childBall as IceCube);
					}
				}
			}
			
			return ballsRetBase;
		}
		
		public List<IceBall> GetNearestIceBallList(Vector3 checkPoint)
		{
			List<IceBall> ballsRetBase = new List<IceBall>();
			
			// Uses the spawner query, so only ice balls that are direct spawner children count,
			// and each match is logged.
			var allIceBallList = this.GetBallInSpawnByType<IceBall>(typeof(IceBall));
			
			for (int i = 0; i < allIceBallList.Count;i ++)
			{
				if(Vector2.Distance(allIceBallList[i].transform.position , checkPoint) < BallGameDefine.BallIceCheckSize)
				{
					Game.Log("BallGame NearestIceBall : " + allIceBallList[i].transform.position.ToString() + " -- " + checkPoint.ToString());
					ballsRetBase.Add(allIceBallList[i]);
				}
			}
			
			return ballsRetBase;
		}
		
		/// <summary>
		/// 废弃,改用GetNearestIceList
		/// </summary>
		[System.Obsolete("废弃,改用 GetNearestIceList")]
		public List<IceCube> GetNeedSaveIceList()
		{
			// An ice cube is added at most once, near whichever selected ball is found first.
			List<IceCube> ballsRetBase = new List<IceCube>();
			
			var container = BallGameManager.Instance.mBallGameSceneManager.goMapRoot;
			
			var count = container.transform.childCount;
			
			for (int i = 0; i < count; i++)
			{
				var child = container.transform.GetChild(i);
				
				var childBall = child.GetComponent<BallObjectBase>();
				if((childBall as IceCube) != null)
				{
					// The break after the first close ball stops the same cube from being added
					// twice.
					foreach(var ball in this.ballsInSelect)
					{
						if(Vector2.Distance(childBall.transform.position , ball.transform.position) < BallGameDefine.BallIceCheckSize)
						{
							ballsRetBase.Add(childBall as IceCube);
							break;
						}
					}
				}
			}
			
			return ballsRetBase;
		}
		
		/// <summary>
		/// 获取场景中指定类型的方块列表
		/// </summary>
		public List<BallObjectBase> GetBlockInSceneByType<T>() where T : BlockBase
		{
			// Walks goMapRoot's children from last to first, so the result is in reverse child
			// order.
			List<BallObjectBase> ballsRetBase = new List<BallObjectBase>();
			
			var container = BallGameManager.Instance.mBallGameSceneManager.goMapRoot.transform;
			
			var count = container.childCount;
			// count is read once before the loop, so the walk covers the children present at the
			// start.
			for (int i = count -1 ; i >= 0; i--)
			{
				var child = container.GetChild(i);
				
				if(child.GetComponent<T>() != null)
				{
					ballsRetBase.Add(child.GetComponent<T>());
				}
			}
			
			return ballsRetBase;
		}
		
		/// <summary>
		/// 判断选中的小球中是否含有颜色球
		/// </summary>
		public bool HasColorBallSelected()
		{
			// Scans the whole list even after a match. Only entries whose object type is Ball can
			// count.
			bool b_HasColorBallSelected = false;
			foreach(var ball in this.ballsInSelect)
			{
				if(ball.GetObjectType() != ObjectType.Ball)
				{
					continue;
				}
				if(ball as ColorBall == null)
				{
					continue;
				}
				
				b_HasColorBallSelected = true;
			}
			return b_HasColorBallSelected;
		}
		
		/// <summary>
		/// 获取被选中的小球颜色
		/// </summary>
		public ObjectColor GetSelectedBallColor()
		{
			// Order decides: with [ColorBall, blue, red] it returns blue. If only colour balls are
			// live, or the list is empty, it returns None.
			foreach(var ball in this.ballsInSelect)
			{
				if(ball == null)
				{
					continue;
				}
				if(ball.gameObject == null)
				{
					continue;
				}
				// Colour balls are skipped because their colour does not define the chain.
				if((ball as ColorBall) == null)
				{
					return ball.CurrentColor;
				}
			}
			return ObjectColor.None;
		}
		
		/// <summary>
		/// 转换小球类型 新的GameObject -- 返回
		/// </summary>
		/// <param name="ball_original"></param>
		/// <param name="typeConvertTo"></param>
		/// <param name="colorConvertTo"></param>
		/// <param name="crossTypeToConvert">如果目标是十字 十字类型</param>
		public GameObject ConvertBallTypeWithoutDestroy(GameObject ball_original , BallType typeConvertTo , ObjectColor colorConvertTo , int crossTypeToConvert= -1)
		{
			// Hands the whole conversion to the factory. Unlike ConvertBallType, it does not mark
			// the original as saved here.
			return BallGameManager.Instance.mFactory.ConvertBall(ball_original , typeConvertTo , colorConvertTo , crossTypeToConvert);
		}
		
		/// <summary>
		/// 转换小球类型（生成新的小球替换原小球）
		/// </summary>
		/// <param name="ball_original"></param>
		/// <param name="typeConvertTo"></param>
		/// <param name="colorConvertTo"></param>
		/// <param name="crossTypeToConvert">如果目标是十字 十字类型</param>
		public GameObject ConvertBallType(GameObject ball_original , BallType typeConvertTo , ObjectColor colorConvertTo , int crossTypeToConvert= -1)
		{
			// Each guard returns null without creating anything: a missing object, no
			// BallObjectBase, or a non-ball object such as a block.
			if(ball_original == null)
			{
				return null;
			}
			var savedBallObject = ball_original.GetComponent<BallObjectBase>();
			if(savedBallObject == null)
			{
				return null;
			}
			if(!(savedBallObject is BallBase))
			{
				return null;
			}
			BallBase savedBall = savedBallObject as BallBase;
			// Converting to the ball's own type logs a warning and returns the original, with
			// nothing created or marked saved.
			if(savedBall.GetBallType() == typeConvertTo)
			{
				Game.LogWarning("Type Equal Why Convert : " + typeConvertTo.ToString());
				return ball_original;
			}
			
			var factory = BallGameManager.Instance.mFactory;
			GameObject otherBall = null;
			// crossTypeToConvert is cast to CrossBallType for crosses and to IceBallType for ice
			// balls. The other targets ignore it.
			switch(typeConvertTo)
			{
				case BallType.General:
					otherBall = factory.CreateGeneralBall(colorConvertTo);
					break;
				case BallType.Cross:
					otherBall = factory.CreateCrossBall((CrossBallType)crossTypeToConvert , colorConvertTo);
					break;
				case BallType.Bomb:
					otherBall = factory.CreateBombBall(colorConvertTo);
					break;
				case BallType.Glass:
					otherBall = factory.CreateGlassBall();
					break;
				case BallType.ColorBall:
					otherBall = factory.CreateColorBall();
					break;
				case BallType.IceBall:
					// The ice-ball variant is chosen by the same int parameter.
					otherBall = factory.CreateIceBall((IceBallType)crossTypeToConvert);
					break;
				// Any other target type returns null before any object is made.
				default:
					return null;
			}
			// Copies the parent and the local position, scale and rotation, so the replacement
			// sits in the same slot of the same container.
			otherBall.transform.parent = ball_original.transform.parent;
			otherBall.transform.localPosition = ball_original.transform.localPosition;
			otherBall.transform.localScale = ball_original.transform.localScale;
			otherBall.transform.localRotation = ball_original.transform.localRotation;
			otherBall.name = ball_original.name;
			
			// The original is marked saved with the ColorBall cause only after the replacement is
			// in place, whichever caller asked for the conversion.
			savedBall.IsSaved(SaveCauseFactor.ColorBall);
			
			return otherBall;
		}
		
		/// <summary>
		/// 添加被选中的球 由十字引起
		/// </summary>
		/// <param name="ball"></param>
		public void AddSavedBallByCross(GameObject ball)
		{
			// Adds a ball hit by a cross to savedBalls, skipping glass balls, colour balls, fire
			// blocks and duplicates.
			BallObjectBase procBall = null;
			
			if(ball == null)
			{
				return;
			}
			// If the object itself has no BallObjectBase, its parent's is used instead, which
			// covers effect objects parented under a ball.
			procBall = ball.GetComponent<BallObjectBase>();
				
			if(procBall == null)
			{
				// 对光效处理
				procBall = ball.transform.parent.GetComponent<BallObjectBase>();
				if(procBall == null)
				{
					return;
				}
			}
				
			if((procBall as GlassBall) != null)
			{
				return;
			}
			if((procBall as ColorBall) != null)
			{
				// 跳过颜色
				return;
			}
				
			// The duplicate check keeps one entry per ball even when several crosses reach it.
			if(savedBalls.Contains(procBall))
			{
				// 已包含，返回
				return;
			}
				
			if((procBall as FireBlock) != null)
			{
				return;
			}
			savedBalls.Add(procBall);
		}
		
		
		/// <summary>
		/// 添加被选中棋盘障碍 由十字引起
		/// </summary>
		/// <param name="barrier"></param>
		public void AddBarriersByCross(BarrierBase barrier)
		{
			// Skips null or destroyed barriers and duplicates, and ones whose CanBreak is false.
			if(barrier == null)
			{
				return;
			}
			if(barrier.gameObject == null)
			{
				return;
			}
			if(savedBarriers.Contains(barrier))
			{
				// 已包含，返回
				return;
			}
			// Unbreakable barriers are never queued, so a cross passes over them.
			if(barrier.CanBreak() == false)
			{
				// 不能被破坏
				return;
			}
			savedBarriers.Add(barrier);
		}
		
		/// <summary>
		/// 普通小球被收集时记录
		/// </summary>
		public void OnGeneralBallSaved()
		{
			// While the game is ending, a general ball adds one point of score directly instead of
			// counting as a collected object.
			if(BallGameManager.Instance.mIsGameEnding)
			{
				this.fubenManager.AddScore(1);
			}
			else
			{
				this.fubenManager.OnObjectSaved(typeof(GeneralBall));
			}
		}
		
		/// <summary>
		/// 冰块被收集时记录
		/// </summary>
		public void OnIceCubeSaved()
		{
			this.fubenManager.OnObjectSaved(typeof(IceCube));
		}
		
		/// <summary>
		/// 果冻被收集时记录
		/// </summary>
		public void OnJellyCubeSaved()
		{
			this.fubenManager.OnObjectSaved(typeof(JellyCube));
		}
		
		/// <summary>
		/// 玻璃球被收集时记录
		/// </summary>
		public void OnGlassBallSaved()
		{
			this.fubenManager.OnObjectSaved(typeof(GlassBall));
		}
		
		/// <summary>
		/// 冰球被收集时记录
		/// </summary>
		public void OnIceBallSaved()
		{
			this.fubenManager.OnObjectSaved(typeof(IceBall));
		}
		
		/// <summary>
		/// 时间球被收集时记录
		/// </summary>
		public void OnTimeBallSaved()
		{
			this.fubenManager.OnObjectSaved(typeof(TimeBall));
		}
		
		/// <summary>
		/// 根据城市的冰球配置 或者时间球配置 获取从startIndex开始的num个位置
		/// </summary>
		public List<int> GetBallTypeByIndexRange(BallType type , int startIndex , int num)
		{
			
			// The index list for a type is parsed once and cached until Init or Destroy resets it,
			// or until it is empty. Type entries come first, and only when the ball type is
			// open. Drop entries are always appended. With IceBallType "3|5" and
			// DropIceBallType "8" the list is [3,5,8], and startIndex 1, num 2 returns [5,8].
			Framework.Data.Tab_FubenCity cityData = DataTable.GetFubenCityByID(cityId);
			
			List<int> retNum = new List<int>();
			
			List<int> indexes = null;
			
			// Only IceBall and TimeBall have index lists. Any other type returns an empty list.
			if(type == BallType.IceBall)
			{
				if(this.iceBallIndexes == null || this.iceBallIndexes.Count <= 0)
				{
					iceBallIndexes = new List<int>();
					if(cityData.IsHaveIceBall > 0)
					{
						string[] indexString = cityData.IceBallType.Split('|');
						for(int i = 0 ;i < indexString.Length ;i ++)
						{
							iceBallIndexes.Add(System.Int32.Parse(indexString[i]));
						}
					}
					// Each part is parsed with Int32.Parse, so a non-numeric part throws
					// FormatException and the cache stays partly filled.
					string[] dropIndexString = cityData.DropIceBallType.Split('|');
					for(int i = 0 ;i < dropIndexString.Length ;i ++)
					{
						iceBallIndexes.Add(System.Int32.Parse(dropIndexString[i]));
					}
				}
				
				indexes = iceBallIndexes;
			}
			else if(type == BallType.TimeBall)
			{
				if(this.timeBallIndexes == null || this.timeBallIndexes.Count <= 0)
				{
					timeBallIndexes = new List<int>();
					// Time-ball indexes come from the Bomb columns: IsHaveBomb gates BombType, and
					// BombDropTimes is always appended.
					if(cityData.IsHaveBomb > 0)
					{
						string[] indexString = cityData.BombType.Split('|');
						for(int i = 0 ;i < indexString.Length ;i ++)
						{
							timeBallIndexes.Add(System.Int32.Parse(indexString[i]));
						}
					}
					string[] dropIndexString = cityData.BombDropTimes.Split('|');
					for(int i = 0 ;i < dropIndexString.Length ;i ++)
					{
						timeBallIndexes.Add(System.Int32.Parse(dropIndexString[i]));
					}
				}
				
				indexes = timeBallIndexes;
			}
			
			// indexes is still null here only for types other than IceBall and TimeBall.
			if(indexes == null)
			{
				return retNum;
			}
			
			// Reads num consecutive entries starting at startIndex. The caller must keep
			// startIndex + num within the cached count.
			for(int i = 0;i<num; i++)
			{
				retNum.Add(indexes[startIndex + i]);
			}
			
			return retNum;
		}
		
		public void OnFireBallSaved()
		{
			// Re-created if null, so a saved fire ball always has a map to count into.
			if(this.firedBallCountByMove == null)
			{
				this.firedBallCountByMove = new Dictionary<int, int>();
			}
			// Keyed by the current move. For example, two fire balls saved while usedTimes is 3
			// give {3: 2}.
			if(this.firedBallCountByMove.ContainsKey(usedTimesGet))
			{
				this.firedBallCountByMove[usedTimesGet] = this.firedBallCountByMove[usedTimesGet] +1;
			}
			else
			{
				this.firedBallCountByMove.Add(usedTimesGet , 1);
			}
		}
		
		/// <summary>
		/// 检查是否存在被点燃的小球
		/// </summary>
		public bool CheckHasFireBallSaved()
		{
			// True only if a fire ball was saved during the current move, since IncreaseTimes
			// moves the key on.
			if(this.firedBallCountByMove.ContainsKey(usedTimesGet))
			{
				return true;
			}
			return false;
		}
		
		
		/// <summary>
		/// 对选择的小球重新进行排序 排序到最前面 为了被显示在最上层
		/// </summary>
		public void ReSortSelectedBall(BallObjectBase ballObj)
		{
			// The ball is moved to index 0, or inserted there if it was not selected. This changes
			// which ball GetSelectedBallColor and CheckIfBigCross see first.
			if(this.ballsInSelect.Contains(ballObj))
			{
				this.ballsInSelect.Remove(ballObj);
			}
			
			// Insert runs even if the ball was absent, so this can also add to the selection.
			this.ballsInSelect.Insert(0 , ballObj);
		}
		
		/// <summary>
		/// 获取与鼠标点击相交的最近的球
		/// </summary>
		public BallObjectBase GetNearestSelectedBall(Vector3 position)
		{
			BallObjectBase retBall = null;
			
			// On guide levels it returns the last guide ball, whatever the position.
			if(BallGameManager.Instance.mIsGuideLevel)
			{
				var guideBalls = BallGameManager.Instance.mBallGameSceneManager.m_SpawnManager.GuideBalls;
				return guideBalls[guideBalls.Count - 1];
			}
			
			// Starting distance. An empty selection, or one where every ball is 10000 or more
			// away, returns null; distance here is full 3D.
			float minDis = 10000;
			
			foreach(var ball in this.ballsInSelect)
			{
				if(ball != null)
				{
					if(ball.gameObject != null)
					{
						float dis = Vector3.Distance( ball.transform.position , position);
						if(dis < minDis)
						{
							minDis = dis;
							retBall = ball;
						}
					}
				}
			}
			
			return retBall;
		}
		
		/// <summary>
		/// 没有时间了也要检查 球对应的类型
		/// </summary>
		public void NoTimeCheckSpecialBall()
		{
			// When moves run out, pending bombs and crosses still fire, each pushed with the
			// NoTime cause. With none left, the level quits with NoTimes.
			bool b_NeedAutoSaveSpecialBalls = false;
			
			List<BallObjectBase> needAutoSaveSpecialBalls = GetSpecialBallList();
			for(int i = needAutoSaveSpecialBalls.Count - 1;i >=0 ;i --)
			{
				if(needAutoSaveSpecialBalls[i] == null)
				{
					needAutoSaveSpecialBalls.RemoveAt(i);
					continue;
				}
				if(needAutoSaveSpecialBalls[i].gameObject == null)
				{
					needAutoSaveSpecialBalls.RemoveAt(i);
					continue;
				}
				// Colour balls are dropped from the list because they are not fired automatically
				// here.
				if(needAutoSaveSpecialBalls[i] as ColorBall != null)
				{
					needAutoSaveSpecialBalls.RemoveAt(i);
					continue;
				}
				b_NeedAutoSaveSpecialBalls = true;
			}
			// The flag is set only when a live bomb or cross survives the filtering.
			if(b_NeedAutoSaveSpecialBalls)
			{
				Game.Log("NoTime But Need AutoSave " + needAutoSaveSpecialBalls.Count + " Special Balls");
				Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Bomb);
				for(int k = needAutoSaveSpecialBalls.Count - 1 ;k >= 0 ; k--)
				{
					BallGameManager.Instance.mSaveManager.PushBallToSave(needAutoSaveSpecialBalls[k]  , SaveCauseFactor.NoTime , true);
				}
			}
			else
			{
				BallGameManager.Instance.GameQuitWithStatus(BallGameStatus.NoTimes);
			}
			// Fired in both branches, so listeners update after either the auto-fire or the quit.
			Game.EventMgr.Fire(Framework.Event.EventDefine.BallGameTimesUpdated);
		}
		
		
		/// <summary>
		/// 当前总次数
		/// </summary>
		public int TotalTimesGet{
			// Read from the table on every access: Time 20 plus 5 bought gives 25.
			get{
				return DataTable.GetFubenCityByID(cityIdGet).Time + extralTimes;
			}
		}
		/// <summary>
		/// 当前城市被点击的次数
		/// </summary>
		public int usedTimesGet{
			get{ return usedTimes; }
			private set{ usedTimes = value; }
		}

		/// <summary>
		/// 记录使用次数 - 被选中的球Save后被调用
		/// </summary>
		public void IncreaseTimes()
		{
			// A call at or over the limit logs an error and clamps instead of counting. For
			// example, with a total of 20, a move at 19 goes to 20 and closes the box.
			if(this.usedTimesGet >= this.TotalTimesGet)
			{
				Game.LogError("Why Times >= TotalTimes");
				usedTimesGet = TotalTimesGet;
			}
			else
			{
				usedTimesGet ++;
				if(this.usedTimesGet >= this.TotalTimesGet)
				{
					this.CanOpenSelectedBox = false;
				}
			}
			
			// The event is fired even in the clamped case.
			Game.EventMgr.Fire(Framework.Event.EventDefine.BallGameTimesUpdated);
		}
		
		public void BuyExtraTimes(int num)
		{
			// Raising extralTimes raises TotalTimesGet at once. CanOpenSelectedBox is not reset
			// here, so reopening is up to OnBuyTimes.
			this.extralTimes += num;
			
			BallGameManager.Instance.OnBuyTimes();
			
			BallGameManager.Instance.window.TimesUpdate(Framework.Event.EventDefine.BallGameTimesUpdated , null);
		}
		
		/// <summary>
		/// 获取当前界面不存在null的特殊球列表
		/// </summary>
		public List<BallObjectBase> GetSpecialBallList()
		{
			// Collects bombs, crosses and colour balls among the spawner's direct children.
			List<BallObjectBase> retList = new List<BallObjectBase>();
			
			var container = BallGameManager.Instance.mBallGameSceneManager.m_SpawnManager.gameObject;
			
			var count = container.transform.childCount;
			
			for (int i = 0; i < count; i++)
			{
				var child = container.transform.GetChild(i).gameObject;
				
				var childBall = child.GetComponent<BallObjectBase>();
				if(childBall != null)
				{
					// Any one of the three types qualifies, and each ball is added once.
					if(childBall as BombBall != null
						|| childBall as CrossBall != null
						|| childBall as ColorBall != null)
					{
						retList.Add(childBall);
					}
				}
			}
			
			return retList;
		}
		
		/// <summary>
		/// 无时间后自动保存界面上的小球
		/// </summary>
		public void AutoSave()
		{
			List<BallObjectBase> willSaved = new List<BallObjectBase>();
			
			var container = BallGameManager.Instance.mBallGameSceneManager.m_SpawnManager.gameObject;
			
			// Special balls, colour balls included, take priority. All of them are pushed and the
			// method returns without counting a move.
			var specialBalls = GetSpecialBallList();
			if(specialBalls.Count > 0)
			{
				// 优先触发特殊球
				Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Bomb);
				foreach(var ball in specialBalls)
				{
					BallGameManager.Instance.mSaveManager.PushBallToSave(ball , SaveCauseFactor.AutoSave , true);
				}
				return;
			}
			
			// Otherwise it gathers balls whose local y is at or below BallBottomLine.
			for (int i = 0; i < container.transform.childCount; i++)
			{
				var child = container.transform.GetChild(i).gameObject;
				
				var childBall = child.GetComponent<BallObjectBase>();
				var localPos = child.transform.localPosition;
				// Uses the local position, so the line is measured in the spawner's own space.
				if(localPos.y > BallGameDefine.BallBottomLine)
				{
					continue;
				}
				if(childBall == null)
				{
					continue;
				}
				willSaved.Add(childBall);
			}
			
			// If none are low enough and every spawned ball has colour None, the board is
			// respawned and no move is counted.
			if(willSaved.Count <= 0)
			{
				// The comparison is against the child count, so it is true only when every child
				// reports None.
				if(GetBallInSpawnByColor(ObjectColor.None).Count == BallGameManager.Instance.mBallGameSceneManager.m_SpawnManager.transform.childCount)
				{
					BallGameManager.Instance.mBallGameSceneManager.m_SpawnManager.ReSpawnBall(ObjectColor.None);
					return;
				}
				// Random.Range with int arguments excludes the upper bound, so the value drawn is
				// 1 to 5. It keeps drawing until a colour with at least one ball is found.
				ObjectColor randomColor = (ObjectColor)UnityEngine.Random.Range(1, 6);
				willSaved = GetBallInSpawnByColor(randomColor);
				while(willSaved.Count <= 0)
				{
					randomColor = (ObjectColor)UnityEngine.Random.Range(1, 6);
					willSaved = GetBallInSpawnByColor(randomColor);
				}
			}
			
			// The most common colour among the candidates is saved. None comes back only when the
			// leading colour is None, and then a random candidate's colour is used.
			ObjectColor saveColor = GetMaxColorInBallList(willSaved);
			if(saveColor == ObjectColor.None)
			{
				saveColor = willSaved[UnityEngine.Random.Range(0, willSaved.Count)].CurrentColor;
			}
			
			Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Broken);
			
			// Ice balls and glass balls are never auto-saved, even when their colour matches.
			for(int i = willSaved.Count - 1 ;i >= 0 ; i--)
			{
				if(willSaved[i] == null)
				{
					continue;
				}
				if(willSaved[i].gameObject == null)
				{
					continue;
				}
				if(willSaved[i].CurrentColor != saveColor)
				{
					continue;
				}
				if(willSaved[i] is IceBall)
				{
					continue;
				}
				if(willSaved[i] is GlassBall)
				{
					continue;
				}
				BallGameManager.Instance.mSaveManager.PushBallToSave(willSaved[i] , SaveCauseFactor.AutoSave , true);
			}
			
			// One move is always counted on this path, even if no ball passed the filters.
			this.IncreaseTimes();
		}
		
		/// <summary>
		/// 随机点燃界面上的一个火焰球
		/// </summary>
		public void FireGeneralBalls()
		{
			// At most one fire ball fires per call: a random one first, then the others in index
			// order until one returns true.
			var fireBalls = this.GetBallInSpawnByType<FireBall>(typeof(FireBall));
			
			if(fireBalls.Count <= 0)
			{
				return;
			}
			// The integer Random.Range excludes the maximum, so this is a valid index.
			var startPos = Random.Range(0 , fireBalls.Count);
			if(fireBalls[startPos] == null)
			{
				return;
			}
			if(fireBalls[startPos].FiredGeneralBall())
			{
				return;
			}
			
			// Tries every fire ball other than the random start, stopping at the first that
			// reports a fire.
			for(int i = 0; i < fireBalls.Count; i++)
			{
				if(i == startPos)
				{
					continue;
				}
				if(fireBalls[i] == null)
				{
					continue;
				}
				if(fireBalls[i].FiredGeneralBall())
				{
					return;
				}
			}
		}
		
		/// <summary>
		/// 获取备选列表中 小球数量最多的种类
		/// </summary>
		public ObjectColor GetMaxColorInBallList(List<BallObjectBase> panelList)
		{
			// Counts colours in one pass. The strict comparison means a tie goes to the colour
			// that reached the count first. [red, blue, blue, red] gives blue, and an empty list
			// gives None.
			int maxNumInCatergory = 0;
			
			ObjectColor retColor = ObjectColor.None;
			
			Dictionary<ObjectColor , int> firstStepCheck = new Dictionary<ObjectColor, int>();
			
			foreach(var ball in panelList)
			{
				if(!firstStepCheck.ContainsKey(ball.CurrentColor))
				{
					firstStepCheck.Add( ball.CurrentColor , 1);
				}
				else
				{
					firstStepCheck[ball.CurrentColor] = firstStepCheck[ball.CurrentColor] + 1;
				}
				
				// Checked after every increment, so the leader can change partway through the
				// list.
				if(maxNumInCatergory < firstStepCheck[ball.CurrentColor])
				{
					maxNumInCatergory = firstStepCheck[ball.CurrentColor];
					retColor = ball.CurrentColor;
				}
			}
			
			return retColor;
		}
		
		/// <summary>
		/// 获取每批掉落的火焰球个数
		/// </summary>
		public int FireBallCount{
			get{
				// Read from the table on each access, like the other batch-count properties below.
				return DataTable.GetFubenCityByID(cityIdGet).FireBallNum;
			}
		}
		
		/// <summary>
		/// 获取每批掉落的冰球个数
		/// </summary>
		public int IceBallCount{
			get{
				return DataTable.GetFubenCityByID(cityIdGet).IceBallBegin;
			}
		}
		
		/// <summary>
		/// 获取每批掉落的时间球个数
		/// </summary>
		public int TimeBallCount{
			get{
				var cityData = DataTable.GetFubenCityByID(cityIdGet);
				return cityData.BombBegin;
			}
		}
		
		/// <summary>
		/// 获取每批掉落的玻璃球个数
		/// </summary>
		public int GlassBallCount{
			get{
				var cityData = DataTable.GetFubenCityByID(cityIdGet);
				
				return cityData.GlassBallBegin;
			}
		}
		
		/// <summary>
		/// 获取障碍地图
		/// </summary>
		public List<BarrierDataMap> GetBarrierMap()
		{
			// Barrier "101|104" reads barrier IDs 101 to 104 inclusive. "-1", a value
			// without '|', or one that does not split into exactly two parts returns null rather
			// than an empty list.
			var cityData = DataTable.GetFubenCityByID(cityIdGet);
			
			var copyMaps = cityData.Barrier;
			// Parts are parsed with Int32.Parse, so non-numeric parts throw instead of returning
			// null.
			if(copyMaps == "-1" || copyMaps.Contains("|") == false)
			{
				return null;
			}
			string[] copyData = copyMaps.Split('|');
			if(copyData.Length != 2)
			{
				return null;
			}
			// Both ends are inclusive. If the start is greater than the end, the loop never runs
			// and an empty list comes back.
			int startId = System.Int32.Parse(copyData[0]);
			int endId = System.Int32.Parse(copyData[1]);
			
			List<BarrierDataMap> retLList = new List<BarrierDataMap>();
			for(int i = startId ;i <= endId ; i++ )
			{
				var barrierData = Framework.Data.DataTable.GetFubenBarrierByID(i);
				
				
				BarrierIcon iconBarrier = BarrierIcon.None;
				// Compares each of the enum values 0 to 14 by name with the resource string. The
				// last match wins, and no match leaves None.
				for(int icon = 0 ; icon < 15 ; icon ++)
				{
					if(barrierData.resource != ((BarrierIcon)icon).ToString())
					{
						continue;
					}
					iconBarrier = (BarrierIcon)icon;
				}
				retLList.Add(new BarrierDataMap
				(
					System.Single.Parse(barrierData.posx),
					System.Single.Parse(barrierData.posy),
					float.Parse(barrierData.posz),
					float.Parse(barrierData.rotation),
					iconBarrier
				));
			}
			
			return retLList;
		}
		
		/// <summary>
		/// 获取数据化城市冰块、果冻、生成小球的障碍
		/// </summary>
		public List<BlockDataMap> GetBlockMap()
		{
			// Builds eight slots, and the slot index is cast straight to BallMapObjType. Slots: 0
			// and 1 from Ice/Jelly, 2 from IceBall, 3 to 5 from FireWall, FireBall and GlassBall,
			// 6 from Bomb, 7 from Gravity. Only slots 0, 1, 2, 6 and 7 carry a type, and only
			// slot 6 an extra value. A slot whose IsHave flag is off keeps an empty X and is skipped.
			var cityData = DataTable.GetFubenCityByID(cityIdGet);
			List<BlockDataMap> retLList = new List<BlockDataMap>();
			
			#region 获取被加载的数据
			
			// Each slot holds pipe-separated strings. An empty X marks the slot as unused, so it
			// is skipped below.
			string[] slotExtra = new string[8]{string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty, string.Empty, string.Empty};
			string[] slotPosX = new string[8]{string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty, string.Empty, string.Empty};
			string[] slotType = new string[8]{string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty, string.Empty, string.Empty};
			string[] slotPosY = new string[8]{string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty, string.Empty, string.Empty};
			
			if(cityData.IsHaveIce > 0)
			{
				slotPosX[0] = cityData.IcePosX;
				slotPosY[0] = cityData.IcePosY;
				slotType[0] = cityData.IceType;
			}
			if(cityData.IsHaveJelly > 0)
			{
				slotPosX[1] = cityData.JellyPosX;
				slotPosY[1] = cityData.JellyPosY;
				slotType[1] = cityData.JellyType;
			}
			if(cityData.IsHaveIceBall > 0)
			{
				slotPosX[2] = cityData.IceBallPosX;
				slotPosY[2] = cityData.IceBallPosY;
				slotType[2] = cityData.IceBallType;
			}
			if(cityData.IsHaveFireWall > 0)
			{
				slotPosX[3] = cityData.FireWallPosX;
				slotPosY[3] = cityData.FireWallPosY;
			}
			if(cityData.IsHavePutFireBall > 0)
			{
				slotPosX[4] = cityData.FireBallPosX;
				slotPosY[4] = cityData.FireBallPosY;
			}
			if(cityData.IsHaveGlassBall > 0)
			{
				slotPosX[5] = cityData.GlassBallPosX;
				slotPosY[5] = cityData.GlassBallPosY;
			}
			if(cityData.IsHaveBomb > 0)
			{
				slotPosX[6] = cityData.BombPosX;
				slotPosY[6] = cityData.BombPosY;
				slotType[6] = cityData.BombType;
				
				slotExtra[6] = cityData.BombColor;
			}
			
			if(cityData.GravityType == (int)BallGameWallType.GravityWalls)
			{
				if(cityData.GravityBallType != "-1")
				{
					
					slotType[7] = cityData.GravityBallType;
					slotPosX[7] = cityData.GravityPosX;
					slotPosY[7] = cityData.GravityPosY;
					
					// Side effect: obstacleDefense is the number of '|' separated gravity ball type
					// entries, so "2|3|4" gives 3. It is only written when GravityType is GravityWalls
					// and GravityBallType is not "-1".
					obstacleDefense = slotType[7].Split('|').Length;
				}
			}
			
			#endregion
			
			// Slots are processed in index order, so the output lists all ice entries, then jelly,
			// and so on.
			for(int slot = 0 ; slot < slotPosX.Length ; slot ++)
			{
				if(string.IsNullOrEmpty(slotPosX[slot]))
				{
					continue;
				}
				
				string[] posXs = slotPosX[slot].Split('|');
				string[] posYs = slotPosY[slot].Split('|');
				
				string[] typeValues = null;
				string[] extraValues = null;
				if(string.IsNullOrEmpty(slotType[slot]) == false)
				{
					typeValues = slotType[slot].Split('|');
				}
				if(string.IsNullOrEmpty(slotExtra[slot]) == false)
				{
					extraValues = slotExtra[slot].Split('|');
				}
				
					// X and Y must have the same number of entries. Otherwise the whole map
					// is dropped and null is returned, including slots already built.
					if(posXs.Length != posYs.Length)
					{
						Game.LogError("BlockMap X Pos != Y Pos");
						return null;
					}
				
				// One BlockDataMap per position pair.
				for(int i = 0; i< posXs.Length; i ++ )
				{
					int typeOrColor = -1;
					
					// Type and extra values apply only when their entry count equals the X count.
					// Otherwise each entry gets -1. X "2|5", Y "10|20", type "1" gives two entries
					// with type -1.
					if(typeValues != null)
					{
						if(typeValues.Length == posXs.Length)
						{
							typeOrColor = int.Parse(typeValues[i]); 
						}
					}
					int extraParam = -1;
						
					if(extraValues != null)
					{
						if(extraValues.Length == posXs.Length)
						{
							extraParam = int.Parse(extraValues[i]);
						}
					}
						
					// With X "2|5", Y "10|20" and type "1|3", the slot gives (2,10,type 1) and
					// (5,20,type 3). Parse errors on any part throw.
					retLList.Add(new BlockDataMap
						(
							int.Parse(posXs[i]) , 
							int.Parse(posYs[i]) , 
							(BallMapObjType)slot , 
							typeOrColor,
							extraParam
						)
					);
				}
			}
			
			
			
			return retLList;
		}
		
		/// <summary>
		/// 检查小球是否已被选中
		/// </summary>
		public bool CheckIfSelected(BallObjectBase obj)
		{
			// Reference membership test on the current selection.
			if(ballsInSelect.Contains(obj))
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// 检测选中的小球是否能触发大十字
		/// </summary>
		public bool CheckIfBigCross()
		{
			// Requires exactly four live selected balls. Any other count or a null entry returns
			// false.
			if(ballsInSelect.Count != 4)
			{
				return false;
			}
			if(ballsInSelect[0] == null)
			{
				return false;
			}
			if(ballsInSelect[1] == null)
			{
				return false;
			}
			if(ballsInSelect[2] == null)
			{
				return false;
			}
			if(ballsInSelect[3] == null)
			{
				return false;
			}
			
			// Counts the balls that have at least two neighbours within the threshold. In a 2x2
			// group whose sides are in range but whose diagonals are not, each ball has two, which
			// gives 4.
			int countBall = 0;
			for(int loop = 0 ; loop < ballsInSelect.Count ; loop ++)
			{
				int countNeighbour = 0;
				for(int i = 0 ; i < ballsInSelect.Count ; i ++)
				{
					if(i == loop)
					{
						continue;
					}
					float compareDis = BallGameDefine.BallGeneralSize;
					if(ballsInSelect[i].GetObjectType() == ObjectType.Block || ballsInSelect[loop].GetObjectType() == ObjectType.Block)
					{
						compareDis = BallGameDefine.BallBlockSize;
					}
					
					if(Vector2.Distance(ballsInSelect[i].transform.position, ballsInSelect[loop].transform.position) < compareDis)
					{
						countNeighbour ++;
					}
				}
				if(countNeighbour >= 2)
				{
					countBall ++;
				}
			}
			
			// All four balls have two or more neighbours, so no geometry test is needed. A
			// straight line of four gives only 2 here and falls through to IsSquare.
			if(countBall > 3)
			{
				return true;
			}
			
			// Positions are taken in selection order, which fixes the pairing of the six
			// difference vectors.
			return IsSquare(ballsInSelect[0].transform.position ,
			                ballsInSelect[1].transform.position , 
			                ballsInSelect[2].transform.position, 
			                ballsInSelect[3].transform.position
			               );
		}
		
		/// <summary>
		/// Forms the six pairwise difference vectors and groups them by length through
		/// SplitLinesByLength. More than three lengths alike passes at once. Exactly three alike
		/// then needs the first two other vectors to meet at about 90 degrees.
		/// </summary>
		bool IsSquare(UnityEngine.Vector3 a1 , UnityEngine.Vector3 a2 , UnityEngine.Vector3 b1 , UnityEngine.Vector3 b2)
		{
			UnityEngine.Vector3[] vectors = new UnityEngine.Vector3[6];
			
			List<UnityEngine.Vector3> vs3OneSetLine = new List<UnityEngine.Vector3>();
			
			List<UnityEngine.Vector3> vs3OtherSetLine = new List<UnityEngine.Vector3>();
			
			vectors[0] = a1 - a2;
			vectors[1] = a1 - b1;
			vectors[2] = a1 - b2;
			vectors[3] = a2 - b1;
			vectors[4] = a2 - b2;
			vectors[5] = b1 - b2;
			
			// Starts from vectors[5], the b1 to b2 edge, as the reference length.
			SplitLinesByLength(5 , vectors , vs3OneSetLine , vs3OtherSetLine);
			
			// Four or more matching lengths return true without checking the angle.
			if(vs3OneSetLine.Count > 3)
			{
				return true;
			}
			
			if(vs3OneSetLine.Count != 3)
			{
				return false;
			}
			
			// For the unit square (0,0),(1,0),(0,1),(1,1), the reference has length 1. Three other
			// vectors of length 1 match, and the two remaining diagonals (1,-1) and (-1,-1) are at
			// 90 degrees, so it returns true.
			float angle = UnityEngine.Vector3.Angle(vs3OtherSetLine[0] , vs3OtherSetLine[1]);
			if(angle > 88f && angle < 92f)
			{
				return true;
			}
			
			return false;
		}
		
		
		
		/// <summary>
		/// Fills the two lists in place. The caller must pass them empty.
		/// </summary>
		void SplitLinesByLength(int index , UnityEngine.Vector3[] list , List<UnityEngine.Vector3> oneSetLine , List<UnityEngine.Vector3> otherSetLine)
		{
			// Recursion ends once fewer than four vectors remain below the reference, so only
			// references 5, 4 and 3 are ever tried.
			int counterIndex = index - 1;
			if(counterIndex < 3)
			{
				return;
			}
			
			for(int i = counterIndex ; i >= 0 ; i --)
			{
				// Lengths within 0.25 of the reference count as equal. The reference itself is
				// never added to the equal group.
				float dis = UnityEngine.Mathf.Abs(UnityEngine.Vector3.Magnitude(list[index]) - UnityEngine.Vector3.Magnitude(list[i]));
				
				if(dis < 0.25f)
				{
					oneSetLine.Add(list[i]);
				}
				else
				{
					otherSetLine.Add(list[i]);
				}
			}
			
			// Three matches are enough to stop. Otherwise both lists are reset and the next lower
			// vector becomes the reference.
			if(oneSetLine.Count >= 3)
			{
				return;
			}
			
			oneSetLine.Clear();
			otherSetLine.Clear();
			
			// Moves the failed reference into the other group before recursing, so it is still
			// there for the angle test.
			for(int i = index ; i - counterIndex > 0 ; i --)
			{
				otherSetLine.Add(list[i]);
			}
			
			SplitLinesByLength(counterIndex , list , oneSetLine , otherSetLine);
		}
		
		/// <summary>
		/// 数据清理
		/// </summary>
		public void Destroy()
		{
			// Resets the counters, selection and caches. obstacleDefense, HasSpecialBallSelected
			// and the box flag keep their values.
			cityIdGet = 0;
			
			usedTimesGet = 0;
			
			extralTimes = 0;
			
			firedBallCountByMove.Clear();
			
			ballsInSelect.Clear();
			
			iceBallIndexes = null;
			timeBallIndexes = null;
			
			// fubenManager is torn down last, after this object's own state is cleared.
			fubenManager.Destroy();
		}
		
	}
}
