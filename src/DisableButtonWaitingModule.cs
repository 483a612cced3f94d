/*
 * Each frame, holds the buttons on this object in one state while any listed module is unfinished,
 * then sets the opposite state once all are done.
 */
using UnityEngine;

public class DisableButtonWaitingModule : MonoBehaviour {
	public TutorialModule[] modulesToWait;
	public bool invert;

	void Update () {
		CheckModules();
	}

	void SetButtonState(bool value) {
		foreach (var button in GetComponents<UIButton>()) {
			button.isEnabled = value;
			if (value) {
				button.SetState(UIButtonColor.State.Normal, true);
			} else {
				button.SetState(UIButtonColor.State.Disabled, true);
			}
		}
	}

	void CheckModules() {
		foreach (var module in modulesToWait) {
			if (!module.IsDone) {
				SetButtonState(invert);
				return;
			}
		}
		SetButtonState(!invert);

		// Removing the component stops Update, so the final state stays; an empty list reaches
		// here on the first frame.
		Destroy(this);
	}
}
