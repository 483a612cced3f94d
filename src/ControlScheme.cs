/*
 * Saves the player's chosen control scheme through SecurePrefs and attaches the matching
 * PlayerControl component, plus an optional menu, to a GameObject. GetControl loads the
 * ScriptableObject asset named by the saved string. Install shows the ui prefab first, so the new
 * component receives that menu in its own Install call. UnInstall recycles the component and
 * closes the menu, and the gui field holds the shown menu between these two calls.
 */
using UnityEngine;

public class ControlScheme : ScriptableObject {
	public const string VBUTTON_CONTROL = "Button";
	public const string TOUCH_MANUAL_CONTROL = "Touch";

	public string control;
	public BaseMenu ui;

	public Sprite image;

	private BaseMenu gui;

	public static ControlScheme GetControl(string control) {
		return ResourceManager.Load<ControlScheme>(control);
	}

	public static ControlScheme GetControl() {
		return GetControl(GetControlString());
	}

	public static string GetControlString() {
		return SecurePrefs.GetString("control_scheme", TOUCH_MANUAL_CONTROL);
	}

	public static void SetControl(string control) {
		var current = GetControlString();

		// An analytics event is recorded and the preference is written only when the value really
		// changes; any value other than VBUTTON_CONTROL is reported as touch.
		if (!current.Equals(control)) {
			if (control.Equals(VBUTTON_CONTROL)) {
				Analytics.RecordCustom(AnalyticsEvent.control_changed
					, new AnalyticsParam[] { AnalyticsParam.control_type }, new object[] { "control_button" }
				);
			} else {
				Analytics.RecordCustom(AnalyticsEvent.control_changed
					, new AnalyticsParam[] { AnalyticsParam.control_type }, new object[] { "control_touch" }
				);
			}

			SecurePrefs.SetString("control_scheme", control);
		}
	}

	public PlayerControl Install(GameObject target) {
		if (ui) {
			InstallUI(target);
		}

		// The control string is used as a component type name, so it must name a PlayerControl
		// subclass; gui is still null here when ui is unset.
		PlayerControl c = (PlayerControl)target.AddComponent(control);
		c.Install(gui);

		return c;
	}

	public PlayerControl UnInstall(GameObject target) {
		PlayerControl c = null;

		if(target != null) {
			c = (PlayerControl)target.GetComponent(control);
			if(c != null) {
				c.UnInstall();
				c.Recycle();
			}
		}

		if(gui != null) {
			UnInstallUI();
		}

		return c;
	}

	private void InstallUI (GameObject target) {
		GameObject menu = UIController.Instance.Show(ui.gameObject, target);
		gui = menu.GetComponent<BaseMenu>();
	}

	private void UnInstallUI () {
		gui.Close();
		gui = null;
	}

}
