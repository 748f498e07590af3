/*
 * Holds one countdown: a label to draw into, an id, an end time and an optional callback.
 * TimerUpdator drops entries whose label is invalid, compares _EndTime against DateTime.Now, and
 * calls OnTimerUp once when that time has passed.
 */
using System;
using UnityEngine;

public class TimerObject {



	public delegate void OnTimerEnd(BallGameDefine.TimerUnicode timerUnicode, UILabel timerLabel);

	public TimerObject()
	{

	}

    public void Init( BallGameDefine.TimerUnicode timerUnicode , UILabel timerLabel ,System.DateTime endTime , OnTimerEnd timerEnd = null)
    {
        this._TimerLabel = timerLabel;
        this._OnEndCallback = timerEnd;
        this._TimerUnicode = timerUnicode;
        _EndTime = endTime;
    }

	public bool IsValid
	{
		get{
			// A timer counts as valid only while its label exists, is enabled and is active in the
			// hierarchy.
			if(_TimerLabel != null && _TimerLabel.gameObject.activeInHierarchy && _TimerLabel.enabled)
			{
				return true;
			}
			return false;
		}
	}

    public void OnTimerUp()
    {
        if (_OnEndCallback != null)
        {
            _OnEndCallback(_TimerUnicode, _TimerLabel);
        }
    }

    public OnTimerEnd _OnEndCallback;
	public BallGameDefine.TimerUnicode _TimerUnicode;
	public UILabel _TimerLabel;
    public System.DateTime _EndTime;
}
