// The options dialog: the control scheme, the graphics quality and parallax, each saved as it is chosen under the keys
// ControlScheme and ApplicationController read. As the main menu group's member it stands before the first play.
using System.Collections;
using UnityEngine;

public class OptionDialog : BaseMenu
{
	public UILabel controlLabel;
	public UILabel qualityLabel;
	public UILabel parallaxLabel;

	protected override IEnumerator LoadMenu()
	{
		UpdateLabels();
		yield return StartCoroutine(base.LoadMenu());
	}

	// The button's name is the scheme: Touch or Button.
	public void SetControl(GameObject sender)
	{
		ControlScheme.SetControl(sender.name);
		UpdateLabels();
	}

	public void NextQuality()
	{
		int level = (QualitySettings.GetQualityLevel() + 1) % QualitySettings.names.Length;
		QualitySettings.SetQualityLevel(level, true);
		SecurePrefs.SetInt("graphic_settings", level);
		UpdateLabels();
	}

	public void ToggleParallax()
	{
		SecurePrefs.SetInt("parallax_settings", (int)SecurePrefs.GetInt("parallax_settings", 1) == 0 ? 1 : 0);
		UpdateLabels();
	}

	// Before the first play the game's scene is already loaded, so closing goes on to the game.
	public override void Close()
	{
		base.Close();
		if (GetComponent<MenuGroupMember>()) ApplicationController.Instance.StartGame(Application.loadedLevelName);
	}

	void UpdateLabels()
	{
		controlLabel.text = ControlScheme.GetControlString();
		qualityLabel.text = QualitySettings.names[QualitySettings.GetQualityLevel()];
		parallaxLabel.text = ((int)SecurePrefs.GetInt("parallax_settings", 1)).ToString();
	}
}
