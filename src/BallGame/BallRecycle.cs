/*
 * Keeps hidden ball instances in a list, lends them out, and grows the list one ball at a time
 * when it is empty. Every list access locks on the instance. C# locks are re-entrant, so the
 * nested property locks and the recursive retry do not deadlock.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework.Data;

namespace BallGame{
	/// <summary>
	/// Pool of inactive ball objects parented under ballGroupTransform, handed out by GetUnUseBall and
	/// returned by RecycleBall.
	/// </summary>
	public class BallRecycle{
		private List<GameObject> unusedBalls = new List<GameObject>();
		private List<GameObject> UnusedBalls{
			get{lock(this){return unusedBalls;}}
			set{lock(this){unusedBalls=value;}}
		}
		public void InitPool(int count=70){
			// Clears the list without destroying balls already in it.
			UnusedBalls.Clear();
			for(int i=0;i<count;i++){
				UnusedBalls.Add(CreateBall());
			}
		}
		private GameObject CreateBall(){
			GameObject ball=Game.ResourceMgr.LoadPrefab("BallGame/Ball/Ball");
			ball.SetActive(false);
			ball.transform.parent=Game.Config.ballGroupTransform;
			return ball;
		}
		public GameObject GetUnUseBall(){
			lock(this){
				if(UnusedBalls.Count<=0){
					UnusedBalls.Add(CreateBall());
				}
				GameObject ball=UnusedBalls[0];
				UnusedBalls.RemoveAt(0);
				// An entry destroyed elsewhere compares equal to null under Unity, so it is
				// dropped and the next one is tried.
				if(ball==null){
					return GetUnUseBall();
				}
				ball.SetActive(true);
				return ball;
			}
		}
		public bool RecycleBall(GameObject ball){
			lock(this){
				// Glass balls are destroyed instead of pooled and still count as recycled.
				if(ball.GetComponent<GlassBall>()!=null){
					Object.DestroyImmediate(ball);
					return true;
				}
				ball.SetActive(false);
				ball.transform.parent=Game.Config.ballGroupTransform;
				ball.transform.localPosition=Vector3.zero;
				// On a double return the ball is reset in place but not added twice, and false
				// tells the caller.
				if(UnusedBalls.Contains(ball)){
					// A pooled ball has lost its behaviour at its first recycle, so it may have no type.
					BallObjectBase pooled=ball.GetComponentInChildren<BallObjectBase>();
					Game.LogError("Why Ball Already in unuse List : "+ball.name+" Type : "+(pooled==null?"None":pooled.GetObjectType().ToString()));
					return false;
				}
				// The behaviour is reset and removed, so a reused ball starts as a bare object.
				BallObjectBase ballObject=ball.GetComponent<BallObjectBase>();
				if(ballObject!=null){
					ballObject.Reset();
					Object.DestroyImmediate(ballObject);
				}
				UnusedBalls.Add(ball);
				return true;
			}
		}
	}
}
