/*
 * Parses one city's guide setup into a default colour index, per-step ball lists and a list of tab
 * IDs, then answers lookups by a 1-based step number. Init must run before any lookup because the
 * collections start null. Destroy sets them back to null, after which the list-based getters throw
 * NullReferenceException.
 */
using System;
using System.Collections.Generic;
using Framework.Data;
using UnityEngine;

public class BallGameGuideData
{
	private int m_DefaultColorIndex;
	private List<int> m_TabIDStepList;
	public Dictionary<int, List<int>> m_GuideBoxList;
	
	/// <summary>
	/// Field BallNewPlayer is "color-step1-step2..." where each step is a '|'-separated ball list; GuideInfo is
	/// '|'-separated tab IDs, one per step. Any non-integer part makes int.Parse throw, leaving the
	/// object partly set.
	/// </summary>
	public void Init (int cityID)
	{
		Tab_FubenCity city = DataTable.GetFubenCityByID (cityID);
		string[] colorAndSteps = city.BallNewPlayer.Split (new char[] {
			'-'
		});
		string[] guideTabIDs = city.GuideInfo.Split (new char[] {
			'|'
		});
		this.m_DefaultColorIndex = int.Parse (colorAndSteps [0]);
		this.m_GuideBoxList = new Dictionary<int, List<int>> ();
		this.m_TabIDStepList = new List<int> ();
		// Keys start at 1, following the colour entry; for example, "2-1|3-4" gives colour 2, step
		// 1 → [1, 3] and step 2 → [4].
		for (int step = 1; step < colorAndSteps.Length; step++) {
			string[] stepBalls = colorAndSteps [step].Split (new char[] {
				'|'
			});
			List<int> list = new List<int> ();
			for (int i = 0; i < stepBalls.Length; i++) {
				list.Add (int.Parse (stepBalls [i]));
			}
			this.m_GuideBoxList.Add (step, list);
		}
		for (int n = 0; n < guideTabIDs.Length; n++) {
			this.m_TabIDStepList.Add (int.Parse (guideTabIDs [n]));
		}
	}
	
	public int GetGuideBallCount (int step)
	{
		if (this.m_GuideBoxList.ContainsKey (step)) {
			return this.m_GuideBoxList [step].Count;
		}
		return 0;
	}
	
	/// <summary>
	/// A step past the end returns -1, but a step of 0 or below reads index -1 and throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public int GetGuideInforTabIDByStep (int step)
	{
		if (this.m_TabIDStepList.Count < step) {
			return -1;
		}
		return this.m_TabIDStepList [step - 1];
	}
	
	/// <summary>
	/// The stored list itself is returned, so a caller's changes alter the guide data. An unknown
	/// step gets a new empty list.
	/// </summary>
	public List<int> GetGuideBallsByStep (int step)
	{
		if (this.m_GuideBoxList.ContainsKey (step)) {
			return this.m_GuideBoxList [step];
		}
		return new List<int> ();
	}
	
	public int GetBallColorIndex ()
	{
		return this.m_DefaultColorIndex;
	}
	
	/// <summary>
	/// This counts tab IDs, not ball steps. The two come from separate strings and can differ.
	/// </summary>
	public int GetGuideBoxCount ()
	{
		return this.m_TabIDStepList.Count;
	}
	
	public void Destroy ()
	{
		this.m_DefaultColorIndex = -1;
		this.m_GuideBoxList = null;
		this.m_TabIDStepList = null;
	}
}
