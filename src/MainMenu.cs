/*
 * Main menu buttons that forward to the application and UI controllers; while enabled, the menu is
 * registered as a back-button responder, and a back press asks for confirmation before quitting.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour, IBackButtonResponder
{
	public GameObject responderObject { get { return gameObject; } }
	public int depth { get; set; }

	private void OnEnable()
	{
		UIController.Instance.RegisterResponder(this);
	}

	private void OnDisable()
	{
		UIController.Instance.RemoveResponder(this);
	}

	public void RespondToBackButton()
	{
        // Application.Quit is passed as the action that runs once the player confirms.
        UIController.Instance.ShowConfirmation(Localization.Get("general.label.Quit"), Localization.Get("dialog.message.AreYouSure"), Application.Quit);
	}
	
	public void StartEndless()
	{
        // Start endless mode
        ApplicationController.Instance.StartGame();
	}

	public void StartOtherMode(string sceneName)
	{
		ApplicationController.Instance.StartGame(sceneName);
	}

	public void OpenLevelSelect()
	{
		UIController.Instance.OpenLevelSelect();
	}
	
	public void OpenReward()
	{
		Fentaza.Framework.FentazaSDK.Reward.ShowView();
	}

	public void OpenNewsHub()
	{
		UIController.Instance.ShowNewsHub();
	}
}
