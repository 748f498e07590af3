/*
 * Ball carrying a countdown. Init sets the count, shows a numbered label and clock animation, and
 * subscribes to the times-updated event. Each event lowers the count by one and refreshes the
 * label. Reaching zero hides the label and ends the game with a time-ball failure. OnDestroy
 * removes the handler.
 */
using UnityEngine;
using BallGame;


public class TimeBall : BallBase
{
	/// <summary>
	/// Remaining count, starting at the Init value and dropping by one per times-updated event
	/// while the label renderer is enabled.
	/// </summary>
	private int mTimeToAdd;

	public void Init(int timeToAdd, ObjectColor objColor)
	{
		base.Init(objColor);
		mTimeToAdd = timeToAdd;
		CurrentBallType = BallType.TimeBall;
		ObjectStruct.Label.SetActive(true);
		ObjectStruct.Label.GetComponent<SpriteRenderer>().enabled = true;
		UtilityTools.SetBallGameSpriteRender(ObjectStruct.Label, "Time_" + timeToAdd.ToString());
		PlayBallSprite(mTimeToAdd);
		Game.EventMgr.RegisterEventHandler(Framework.Event.EventDefine.BallGameTimesUpdated, OnTimeUpdate);
	}

	private void PlayBallSprite(int symbol = 0)
	{
		// This loop relies on RecycleAnim removing child 0 from TriggerTranslate; otherwise
		// childCount never drops.
		while (0 < ObjectStruct.TriggerTranslate.childCount)
		{
			BallGameManager.Instance.mAnimationRecycle.RecycleAnim(ObjectStruct.TriggerTranslate.GetChild(0).gameObject);
		}
		GameObject obj = BallGameManager.Instance.mFactory.GetHumanAnimator("shizhong");
		obj.transform.parent = ObjectStruct.TriggerTranslate;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		// Counts above 5 play state "1" and all others play "2". For example, Init with 8 plays
		// "1", and the event at count 6 replays with 5, which switches to "2".
		if (5 < symbol)
		{
			Animator anim = obj.GetComponentInChildren<Animator>();
			anim.Play("1");
		}
		else
		{
			Animator anim  = obj.GetComponentInChildren<Animator>();
			anim.Play("2");
		}
	}

	public BallType GetBallType()
	{
		return BallType.TimeBall;
	}

	public int GetRemainTimes()
	{
		return mTimeToAdd;
	}

	protected override void SaveSelf()
	{
		BallGameManager.Instance.mBallGameData.OnTimeBallSaved();
	}

	/// <summary>
	/// Spawns the Effect at the ball's world position moved one unit along -z, then destroys the
	/// ball.
	/// </summary>
	protected override void SaveImpact()
	{
		GameObject effectObj = BallGameManager.Instance.mFactory.GetEffect(Effect);
		effectObj.transform.localPosition = gameObject.transform.position;
		effectObj.transform.position -= Vector3.forward;
		DestroySelf();
	}

	/// <summary>
	/// Keeps the game data's selected list in step with Selected; selecting also flags that a
	/// special ball is selected.
	/// </summary>
	public override void IsSelected()
	{
		if (!Selected)
		{
			BallGameManager.Instance.mBallGameData.RemoveBallFromSelectedList(this);
		}
		else
		{
			BallGameManager.Instance.mBallGameData.HasSpecialBallSelected = true;
			BallGameManager.Instance.mBallGameData.AddBallToSelectedList(this);
		}
	}

	public void OnTimeUpdate(Framework.Event.EventDefine message, object[] args)
	{
		// A disabled label marks a finished countdown, so later events are ignored and the failure
		// is not raised again.
		if (!ObjectStruct.Label.GetComponent<SpriteRenderer>().enabled)
		{
			return;
		}
		// Switches to the low-count animation just as the count goes from 6 to 5.
		if (6 == mTimeToAdd)
		{
			PlayBallSprite(5);
		}
		mTimeToAdd--;
		if (0 >= mTimeToAdd)
		{
			ObjectStruct.Label.GetComponent<SpriteRenderer>().enabled = false;
			BallGameManager.Instance.GameQuitWithStatus(BallGameStatus.TimeBallFailure);
			return;
		}
		// Keeps a persistent "TimeBall_Remain" counter: the first event creates it at 0, and later
		// events raise it by one up to a cap of 5.
		if(!PlayerPrefs.HasKey(GetBallType().ToString() + "_Remain"))
		{
			PlayerPrefs.SetInt(GetBallType().ToString() + "_Remain", 0);
		}
		else if(PlayerPrefs.GetInt(GetBallType().ToString() + "_Remain") < 5)
		{
			PlayerPrefs.SetInt(GetBallType().ToString() + "_Remain", PlayerPrefs.GetInt(GetBallType().ToString() + "_Remain") + 1);
		}
		UtilityTools.SetBallGameSpriteRender(ObjectStruct.Label, "Time_" + mTimeToAdd.ToString());
	}

	// when this object destroy, it need to unregister the Event system too
	public void OnDestroy()
	{
		Game.EventMgr.UnregisterEventHandler(Framework.Event.EventDefine.BallGameTimesUpdated,OnTimeUpdate);
	}
	
}
