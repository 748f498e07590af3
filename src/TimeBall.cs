using UnityEngine;
using BallGame;
using DG.Tweening;


/// <summary>
/// Ball that loses one from its counter on every time-update event and ends the round with a
/// failure when the counter reaches zero.
/// </summary>
public class TimeBall : BallBase
{
	private int mTimeToAdd;

	public void Init(int timeToAdd, ObjectColor objColor)
	{
		base.Init(objColor);
		mTimeToAdd = timeToAdd;
		mType = BallType.TimeBall;
		mNodes.mImagePile.SetActive(true);
		UtilityTools.SetBallGameSpriteRender(mNodes.mImagePile, "Time_" + timeToAdd.ToString());
		PlayBallSprite(mTimeToAdd);
		// The handler stays registered until OnDestroy, so every live time ball ticks on each
		// update.
		Game.acc.RegisterEventHandler(Framework.Event.EventDefine.BallGameTimesUpdated, OnTimeUpdate);
	}

	private void PlayBallSprite(int symbol = 0)
	{
		// Recycling the first child is expected to detach it; each pass must lower childCount or
		// this loop never ends.
		while (0 < mNodes.mAnimRoot.childCount)
		{
			BallGameManager.Instance.m_gameAnimManager.RecycleAnim(mNodes.mAnimRoot.GetChild(0).gameObject);
		}
		GameObject obj = BallGameManager.Instance.m_GameResourceManager.GetHumanAnimator("shizhong");
		obj.transform.parent = mNodes.mAnimRoot;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		// Counts above 5 play state "1" and 5 or less play "2", so a ball starting at 6 switches
		// once when it ticks.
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
		BallGameManager.Instance.m_Stage.OnTimeBallSaved();
	}

	protected override void SaveImpact()
	{
		GameObject effectObj = BallGameManager.Instance.m_GameResourceManager.GetEffect(mEffectType);
		effectObj.transform.localPosition = gameObject.transform.position;
		effectObj.transform.position -= Vector3.forward;
		DestroySelf();
	}

	public override void IsSelected()
	{
		if (!mIsClicked)
		{
			BallGameManager.Instance.m_Stage.RemoveBallFromSelectedList(this);
		}
		else
		{
			BallGameManager.Instance.m_Stage.PauserBall = true;
			BallGameManager.Instance.m_Stage.AddBallToSelectedList(this);
		}
	}

	public void OnTimeUpdate(Framework.Event.EventDefine message, object[] args)
	{
		// A hidden number sprite marks a ball that has already run out, so later ticks do nothing.
		if (!mNodes.mImagePile.GetComponent<SpriteRenderer>().enabled)
		{
			return;
		}
		// Switching at 6 swaps the animation for the tick that brings the count to 5.
		if (6 == mTimeToAdd)
		{
			PlayBallSprite(5);
		}
		mTimeToAdd--;
		// At zero the failure is raised once and the sprite is not updated to "Time_0".
		if (0 >= mTimeToAdd)
		{
			mNodes.mImagePile.GetComponent<SpriteRenderer>().enabled = false;
			BallGameManager.Instance.GameQuitWithStatus(BallGameStatus.TimeBallFailure);
			return;
		}
		// The stored "_Remain" key starts at 0 on first use and then rises by one per tick,
		// stopping at 5.
		if(!PlayerPrefs.HasKey(GetBallType().ToString() + "_Remain"))
		{
			PlayerPrefs.SetInt(GetBallType().ToString() + "_Remain", 0);
		}
		else if(PlayerPrefs.GetInt(GetBallType().ToString() + "_Remain") < 5)
		{
			PlayerPrefs.SetInt(GetBallType().ToString() + "_Remain", PlayerPrefs.GetInt(GetBallType().ToString() + "_Remain") + 1);
		}
		UtilityTools.SetBallGameSpriteRender(mNodes.mImagePile, "Time_" + mTimeToAdd.ToString());
	}

	// when this object destroy, it need to unregister the Event system too
	public void OnDestroy()
	{
		Game.acc.UnregisterEventHandler(Framework.Event.EventDefine.BallGameTimesUpdated,OnTimeUpdate);
	}
	
}
