// Card of an event quest (Enter argument); AnimateProgress fills its bar from the old to the new progress.
using System;
using System.Collections;
using UnityEngine;

public class QuestCard : BaseMenu
{
	public UISlider progressBar;
	public UILabel progressLabel;
	public float duration = 1f;

	EventQuest quest;

	public override void Enter(Action callback = null, params object[] o)
	{
		quest = (EventQuest)o[0];
		Enter(callback);
	}

	public void AnimateProgress(int oldValue, int newValue)
	{
		// Stopping first keeps two animations from writing the bar at once; a new call starts
		// again from its own oldValue.
		StopAllCoroutines();
		StartCoroutine(Animate(oldValue, newValue));
	}

	IEnumerator Animate(int oldValue, int newValue)
	{
		// goal is the last entry of quest.goals and fills the whole bar. Example: old 2, new 6,
		// goal 10, halfway (k 0.5) gives value 4, a bar of 0.4 and the label "4/10".
		int goal = quest.goals[quest.goals.Length - 1];
		// Unscaled time keeps the bar moving while the game's time scale is slowed or zero.
		for (float t = 0; ; t += Time.unscaledDeltaTime) {
			// A duration of zero or less jumps straight to newValue.
			float k = duration > 0 ? Mathf.Clamp01(t / duration) : 1;
			int value = Mathf.RoundToInt(oldValue + (newValue - oldValue) * k);
			if (progressBar != null) progressBar.value = goal > 0 ? Mathf.Clamp01((float)value / goal) : 1;
			if (progressLabel != null) progressLabel.text = value + "/" + goal;
			if (k >= 1) yield break;
			yield return null;
		}
	}
}
