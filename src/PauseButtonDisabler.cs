/*
 * Each frame, disables the pause buttons until the first-run module is done and while any of the
 * other three modules is started, otherwise enables them.
 */
using UnityEngine;

public class PauseButtonDisabler : MonoBehaviour {
	public TutorialModule firstRunModule;
	public TutorialModule howToModule;
	public TutorialModule touchModule;
	public TutorialModule buttonModule;
	
	void Update () {
		if (!firstRunModule.IsDone) {
			SetButtonState(false);
			return;
		}
		if (howToModule.isStarted || touchModule.isStarted || buttonModule.isStarted) {
			SetButtonState(false);
			return;
		}
		SetButtonState(true);
	}

	void SetButtonState(bool value) {
		foreach (var button in GetComponents<UIButton>()) {
			button.isEnabled = value;
			// Only disabling forces a visual state; enabling just sets isEnabled.
			if (!value) {
				button.SetState(UIButtonColor.State.Disabled, true);
			}
		}
	}
}
