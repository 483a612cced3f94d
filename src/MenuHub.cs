using UnityEngine;

/// <summary>
/// Menu hub that shows notification markers for almanac, free spin, character upgrades and chest
/// stash.
/// </summary>
public class MenuHub : MonoBehaviour, IBackButtonResponder
{
	public GameObject almanacMarker;
	public GameObject freeBlessingMarker;
	public GameObject characterMarker;
	public GameObject chestStashMarker;
	
	public GameObject topPanel;
	public GameObject chestStash;

	public GameObject responderObject { get { return gameObject; } }
	public int depth { get; set; }

	private void OnEnable()
	{
		TopPanel.title = Localization.Get("general.title.Menu");

		// The controller's checks run again, as a game or a reward may have changed what they count;
		// the markers are then set from its state, as the events only report later changes.
		UIController.Instance.CheckAll();
		UpdateAlmanacMarker(UIController.Instance.availableAlmanac);
		UpdateSpinMarker(UIController.Instance.isSpinAvailable);
		UpdateUpgradesMarker(UIController.Instance.availableUpgrades);
		UpdateChestStashMarker(UIController.Instance.isStashAvailable);
		
		// Register callback for almanac upgrade availability event
		UIController.Instance.onAlmanacAvailable += UpdateAlmanacMarker;
		// Register callback for spin availability event
		UIController.Instance.onSpinAvailable += UpdateSpinMarker;
		// Register callback for upgrades' availability event
		UIController.Instance.onUpgradesAvailable += UpdateUpgradesMarker;
		// Register callback for stash availability event
		UIController.Instance.onStashAvailable += UpdateChestStashMarker;
		
		// Every handler added here must be removed in OnDisable, or a disabled hub keeps receiving
		// events.
		UIController.Instance.RegisterResponder(this);
	}

	private void OnDisable()
	{
		// Unregister callback for almanac upgrade availability event
		UIController.Instance.onAlmanacAvailable -= UpdateAlmanacMarker;
		// Unregister callback for spin availability event
		UIController.Instance.onSpinAvailable -= UpdateSpinMarker;
		// Unregister callback for upgrades' availability event
		UIController.Instance.onUpgradesAvailable -= UpdateUpgradesMarker;
		// Unregister callback for stash availability event
		UIController.Instance.onStashAvailable -= UpdateChestStashMarker;
		
		UIController.Instance.RemoveResponder(this);
	}

	public void RespondToBackButton()
	{
		Back();
	}

	private void UpdateAlmanacMarker(int availableAlmanac)
	{
		// Each marker is optional; null fields are skipped.
		if(almanacMarker != null)
		{
			NGUITools.SetActive(almanacMarker, availableAlmanac > 0);
		}
	}

	private void UpdateSpinMarker(bool isSpinAvailable)
	{
		if(freeBlessingMarker != null)
		{
			NGUITools.SetActive(freeBlessingMarker, isSpinAvailable);
		}
	}

	private void UpdateUpgradesMarker(int availableUpgrades)
	{
		if(characterMarker != null)
		{
			NGUITools.SetActive(characterMarker, availableUpgrades > 0);
		}
	}

	private void UpdateChestStashMarker(bool isStashAvailable)
	{
		if(chestStashMarker != null)
		{
			NGUITools.SetActive(chestStashMarker, isStashAvailable);
		}
	}

	public void GoTo(GameObject sender)
	{
		// The sender's name minus its first three characters is the menu name, so button names
		// need that prefix.
		ApplicationController.Instance.GoToMenu(sender.name.Substring(3));
	}
	
	public void ViewChestInventory()
	{
		UIController.Instance.Show(chestStash);
	}
	
	public void ViewOption()
	{
		UIController.Instance.ShowOption();
	}
	
	public void ViewNewsHub()
	{
		UIController.Instance.ShowNewsHub();
	}
	
	public void Back()
	{
		if(topPanel != null)
		{
			UIController.Instance.TransOut(topPanel);
		}
		
		// With no previous state back goes to the main menu instead of the previous screen.
		if(UIController.Instance.previousState == null)
		{
			ApplicationController.Instance.MainMenu();
		}
		else
		{
			ApplicationController.Instance.Back();
		}
	}

	public void Quit()
	{
		UIController.Instance.ShowConfirmation(Localization.Get("general.label.Quit"), Localization.Get("dialog.message.AreYouSure"), Application.Quit);
	}
}
