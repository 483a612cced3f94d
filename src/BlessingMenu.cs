using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Blessing screen of the menu hub: a free roll while BlessingManager allows one, a paid roll for
/// gems, the tokens the last roll gave and the tokens held; the back key returns to the hub.
/// </summary>
public class BlessingMenu : BaseMenu {
	public GameObject freeRollButton;
	public UILabel resultLabel;
	public UILabel zeusLabel;
	public UILabel poseidonLabel;
	public UILabel hadesLabel;
	
	void OnEnable () {
		resultLabel.text = "";
		Refresh();
	}
	
	public override void RespondToBackButton () {
		ApplicationController.Instance.GoToMenu("MenuHub");
	}
	
	public void FreeRoll () {
		Show(BlessingManager.Instance.FreeRoll());
	}
	
	public void PaidRoll () {
		Show(BlessingManager.Instance.PaidRoll());
	}
	
	/// <summary>
	/// A refused roll (null) leaves the last result shown.
	/// </summary>
	void Show (List<BlessingType> rewards) {
		if (rewards != null) {
			resultLabel.text = string.Join(", ", rewards.ConvertAll(r => r.ToString()).ToArray());
		}
		
		Refresh();
	}
	
	void Refresh () {
		var manager = BlessingManager.Instance;
		NGUITools.SetActive(freeRollButton, manager.isAbleToRoll);
		zeusLabel.text = manager.zeusCount.ToString("#,0");
		poseidonLabel.text = manager.poseidonCount.ToString("#,0");
		hadesLabel.text = manager.hadesCount.ToString("#,0");
	}
}
