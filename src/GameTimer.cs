/*
 * Shows elapsed play time on a GUIText, refreshed every updateInterval seconds, and only while
 * enabled between ApplicationController's start and end events.
 */
using UnityEngine;
using System;

public class GameTimer : MonoBehaviour {
	private float timeleft;
	private float duration;
	public float updateInterval = 1f;

    void Start() {
		if(!guiText) {
			Debug.Log(this + " needs a GUIText component!");
			enabled = false;
			return;
		}

		ApplicationController.Instance.onStartGame += OnGameStart;
		ApplicationController.Instance.onEndGame += OnGameEnd;

		// The component stays disabled, so Update does not run, until OnGameStart.
		enabled = false;
	}
	
	void Update() {
		duration += Time.deltaTime;
		timeleft -= Time.deltaTime;

		if(timeleft <= 0.0) {
			// Fractions are dropped: 75.8 seconds shows as 00:01:15.
			TimeSpan ts = new TimeSpan(0, 0, (int) duration);
			guiText.text = ts.ToString();
			guiText.color = Color.green;
			
			timeleft = updateInterval;
		}
	}

	void OnDestroy() {
		if (ApplicationController.Instance) {
			ApplicationController.Instance.onStartGame -= OnGameStart;
			ApplicationController.Instance.onEndGame -= OnGameEnd;
		}
	}

	private void OnGameStart() {
		duration = 0f;
		// A zero countdown makes the first Update write the display right away.
		timeleft = 0f;
		enabled = true;
	}

	private void OnGameEnd() {
		enabled = false;
	}
}
