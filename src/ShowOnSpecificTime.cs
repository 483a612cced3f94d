/*
 * Fades a sprite's alpha to 1 or 0 as day and night change, following onDay and onNight. At Start
 * the current state is applied with zero duration, then the component listens to DayTimeController
 * and unsubscribes on destroy.
 */
using UnityEngine;

/// <summary>
/// Shows or hides a sprite renderer depending on day-night cycle
/// </summary>

public class ShowOnSpecificTime : MonoBehaviour {
	public bool onDay;
	public bool onNight;
	
	private void Start() {
		if (DayTimeController.Instance.State == DayTimeController.DayState.Day) OnDay(0);
		else OnNight(0);

		DayTimeController.Instance.AddListener(OnNight, OnDay);
	}

	private void OnNight(float t) {
		Color start = ((SpriteRenderer)renderer).color;
		Color end = start;

		if (onNight) end.a = 1;
		else end.a = 0;

		// Fades from the current alpha over the transition time t, so a change in the middle of a
		// fade continues from where it is.
		Tween.Alpha((SpriteRenderer)renderer).SetStartValue(start.a).SetEndValue(end.a).SetDuration(t).SetAutoCleanup(true).Play();
	}
	
	private void OnDay(float t) {
		Color start = ((SpriteRenderer)renderer).color;
		Color end = start;

		if (onDay) end.a = 1;
		else end.a = 0;
		
		Tween.Alpha((SpriteRenderer)renderer).SetStartValue(start.a).SetEndValue(end.a).SetDuration(t).SetAutoCleanup(true).Play();
	}

	private void OnDestroy() {
		DayTimeController.Instance.RemoveListener(OnNight, OnDay);
	}
}
