using UnityEngine;

using System.Collections.Generic;

public class TimerUpdator : MonoBehaviour {

    List<TimerObject> _TimerObjectList;

    public void AddTimer(List<TimerObject> list)
    {
        // A null or empty list stops updates, but timers already held stay in the list until a
        // later call re-enables the component.
        if(list == null || list.Count <= 0)
        {
            this.enabled = false;
            return;
        }

        if(_TimerObjectList == null)
        {
            _TimerObjectList = new List<TimerObject>();
        }
        else
        {
            _TimerObjectList.Clear();
        }

        // A copy of the caller's list becomes the live list, so invalid entries are removed from
        // the copy and any earlier timers are dropped.
        _TimerObjectList = new List<TimerObject>(list);

        for (int i = _TimerObjectList.Count - 1; i >= 0;--i)
        {
            if(!_TimerObjectList[i].IsValid)
            {
                _TimerObjectList.RemoveAt(i);
            }
        }

        if(_TimerObjectList.Count > 0)
        {
            this.enabled = true;
        }
    }

    public void AddTimer(TimerObject timerObject)
    {
        if (!timerObject.IsValid) return;

        if(_TimerObjectList == null)
        {
            _TimerObjectList = new List<TimerObject>();
        }

        // Only one timer per TimerUnicode is kept; adding one with a unicode already present
        // replaces the old entry.
        for (int i = _TimerObjectList.Count - 1; i >= 0; --i)
        {
            if (_TimerObjectList[i]._TimerUnicode == timerObject._TimerUnicode)
            {
                _TimerObjectList.RemoveAt(i);
            }
        }

        _TimerObjectList.Add(timerObject);
        this.enabled = true;
    }

    void updateTimers()
    {
        if (_TimerObjectList.Count <= 0) {
            this.enabled = false;
            return;
        }


        for(int i = _TimerObjectList.Count - 1; i >= 0;--i)
        {

			if(!_TimerObjectList[i].IsValid)
			{
				_TimerObjectList.RemoveAt(i);
				continue;
			}

            // Compares against local clock time, so _EndTime must also be local time.
            System.TimeSpan timeSpan = _TimerObjectList[i]._EndTime - System.DateTime.Now;

            if (timeSpan.TotalSeconds <= 0)
            {
                // The timer is removed before its callback runs, so a callback may add a timer with
                // the same unicode.
                TimerObject upTimer = _TimerObjectList[i];
                _TimerObjectList.RemoveAt(i);
                upTimer.OnTimerUp();
                continue;
            }

            string format = "{0:D2}:{1:D2}:{2:D2}";
            // On even seconds the separators blink off
            if (timeSpan.Seconds % 2 == 0)
            {
                format = "{0:D2} {1:D2} {2:D2}";
            }

            // Days fold into hours; 1 day 3 h gives 27, and anything from 100 hours up shows as 99
            // to keep two digits.
            int hour = timeSpan.Hours + 24 * (int)timeSpan.TotalDays;
           
            if (hour >= 100)
            {
                hour = 99;
            }
           _TimerObjectList[i]._TimerLabel.text = string.Format(format, hour, timeSpan.Minutes, timeSpan.Seconds);
        }
    }
	
	// Update is called once per frame
	void Update () {
        updateTimers();
	}

}
