/*
 * Alternates a Day/Night state on a countdown and notifies subscribers at each switch.
 * GameController events drive the counting: game start resets to startingState and begins
 * counting, pause and end stop it, and resume continues from the remaining timer. Update counts
 * timer down in scaled time and calls SwitchDay when it reaches zero. SwitchDay sets the state,
 * reloads timer from the matching duration and raises OnDay or OnNight with transitionTime.
 */
using UnityEngine;
using System;

public class DayTimeController : MonoBehaviour {
	public static DayTimeController Instance;
	public float dayDuration;
	public float nightDuration;
	public float transitionTime;
	public AudioClip daySound;
	public AudioClip nightSound;
	public DayState State { get { return state; } }
	DayState state;
	int currentIndex;
	float timer;
	float _transitionTime;

	bool isCounting;

	public enum DayState {
		Day = 0,
		Night = 1
	}

	public DayState startingState;

	event Action<float> OnNight;
	event Action<float> OnDay;

	public static void ForceDestroy() {
		Destroy(Instance);
		Instance = null;
	}

	void Awake() {
		if (Instance == null) {
			Instance = this;
		} else {
			Debug.LogError("More than one instance of " + GetType());
		}
		// GameController.Instance must already be set when this Awake runs. These subscriptions
		// are also made by a duplicate instance.
		GameController.Instance.onGameStart += OnGameStart;
		GameController.Instance.onGamePause += OnGamePause;
		GameController.Instance.onGameResume += OnGameResume;
		GameController.Instance.onGameEnd += OnGameEnd;
	}

	void Start() {
		ResetDay();
	}

	void Update() {
		if (isCounting) {
			// If either duration is zero or less, counting stops and stays off until StartDay is
			// called again.
			if (dayDuration > 0 && nightDuration > 0) {
				timer -= Time.deltaTime;
				if (timer <= 0) {
					// Any overshoot below zero is dropped, because ChangeDay assigns the full
					// duration.
					SwitchDay();
				}
			} else {
				isCounting = false;
			}
		}
	}

	void OnDestroy() {
		GameController.Instance.onGameStart -= OnGameStart;
		GameController.Instance.onGamePause -= OnGamePause;
		GameController.Instance.onGameResume -= OnGameResume;
		GameController.Instance.onGameEnd -= OnGameEnd;
	}

	void OnGameStart() {
		ResetDay();
		StartDay();
	}

	void OnGamePause() {
		StopDay();
	}

	void OnGameResume() {
		StartDay();
	}

	void OnGameEnd() {
		StopDay();
	}

	void ChangeDay(bool playSound) {
		switch (state) {
		case DayState.Day:
			_transitionTime = transitionTime;
			timer = dayDuration;
			InvokeOnDay();
			if(playSound && daySound)
				daySound.PlayOneShot(false);
			break;
		case DayState.Night:
			_transitionTime = transitionTime;
			timer = nightDuration;
			InvokeOnNight();
			if(playSound && nightSound)
				nightSound.PlayOneShot(false);
			break;
		}
	}

	void SwitchDay(int index) {
		currentIndex = index;
		var lastState = state;
		state = (DayState)currentIndex;
		// Sound plays only when the state really changes. ResetDay with startingState equal to the
		// current state (Day by default) still fires the event but plays nothing.
		ChangeDay(lastState != state);
	}

	void SwitchDay() {
		// Toggles 0 and 1, so the cycle strictly alternates.
		SwitchDay((currentIndex + 1) % 2);
	}

	void InvokeOnNight() {
		if (OnNight != null) OnNight(_transitionTime);
	}

	void InvokeOnDay() {
		if (OnDay != null) OnDay(_transitionTime);
	}

	public void StartDay() {
		isCounting = true;
	}

	public void StopDay() {
		isCounting = false;
	}

	public void ResetDay() {
		SwitchDay((int)startingState);
	}

	public void AddListener(Action<float> onNight, Action<float> onDay) {
		OnNight += onNight;
		OnDay += onDay;
	}

	public void RemoveListener(Action<float> onNight, Action<float> onDay) {
		OnNight -= onNight;
		OnDay -= onDay;
	}
}
