/*
 * Shows a notification marker whenever any of spin, upgrades, almanac or stash is available, and
 * routes side-menu buttons to menus and dialogs. While enabled, the panel listens to four
 * UIController events. Each handler ignores its argument and recomputes the marker from
 * UIController's current state.
 */
using UnityEngine;
using Fentaza.Framework;

public class SidePanel : MonoBehaviour
{
	public GameObject templeMarker;
	public GameObject allMarker;

	void OnEnable()
	{
		// Computed on enable so the marker is right before any event fires.
		UpdateMarker();

		// register listener
		UIController.Instance.onSpinAvailable += OnSpinAvailable;

		UIController.Instance.onUpgradesAvailable += OnUpgradesAvailable;

		UIController.Instance.onAlmanacAvailable += OnAlmanacAvailable;

		UIController.Instance.onStashAvailable += OnStashAvailable;
	}

	void OnDisable()
	{
		// unregister listener
		UIController.Instance.onSpinAvailable -= OnSpinAvailable;

		UIController.Instance.onUpgradesAvailable -= OnUpgradesAvailable;

		UIController.Instance.onAlmanacAvailable -= OnAlmanacAvailable;

		UIController.Instance.onStashAvailable -= OnStashAvailable;
	}

	void OnSpinAvailable (bool isAvailable)
	{
		UpdateMarker();
	}

	void OnUpgradesAvailable (int availableUpgrades)
	{
		UpdateMarker();
	}

	void OnAlmanacAvailable (int availableAlmanac)
	{
		UpdateMarker();
	}

	void OnStashAvailable(bool isStashAvailable)
	{
		UpdateMarker();
	}

	private void UpdateMarker()
	{
		// The marker is on if any source is pending, e.g. no spin, zero upgrades and zero almanac
		// but an available stash still turns it on.
		var isMarkerOn = UIController.Instance.isSpinAvailable
			|| UIController.Instance.availableUpgrades > 0
			|| UIController.Instance.availableAlmanac > 0
			|| UIController.Instance.isStashAvailable;

		// Either marker may be left unassigned; the null checks just skip it.
		if(templeMarker != null)
		{
			NGUITools.SetActive(templeMarker, isMarkerOn);
		}

		if(allMarker != null)
		{
			NGUITools.SetActive(allMarker, isMarkerOn);
		}
	}

	public void GoToTemple()
	{
		ApplicationController.Instance.GoToMenu("MenuHub");
	}

	public void ViewAchievements()
	{
		GameService.Instance.ShowAchievementsUI();
	}

	public void ViewLeaderboard()
	{
		GameService.Instance.ShowLeaderboardUI();
	}

	public void ViewCredits()
	{
		UIController.Instance.ShowCredits();
	}

	public void ViewOption()
	{
		UIController.Instance.ShowOption();
	}

	public void ViewIntro()
	{
		ApplicationController.Instance.Intro();
	}

	public void Quit()
	{
		// Application.Quit is passed as the confirm action, so the game exits only after the
		// player confirms.
		UIController.Instance.ShowConfirmation(
			Localization.Get("general.label.Quit"),
			Localization.Get("dialog.message.AreYouSure"),
			Application.Quit);
	}
}
