/*
 * Offers to speed up a character with gems or by watching an ad, taking the character from Enter's
 * first argument. Both paths pass Close as completion, and Close runs the callback stored by
 * AddListener once and clears it before closing.
 */
using System;
using UnityEngine;

public class SpeedUpDialog : BaseMenu
{
	public UILabel price;
	public TutorialModule module;

	private PlayerCharacter activeChar;
	private Action closeCallback;

	public override void AddListener(Action callback)
	{
		// Only the latest callback is kept; an earlier one is replaced.
		closeCallback = callback;
	}

	public override void Enter(Action callback = null, params object[] o)
	{
		activeChar = (PlayerCharacter) o[0];
		UpdateLabel();

		Enter(callback);
	}

	public override void Close()
	{
		if(closeCallback != null)
		{
			closeCallback();
			closeCallback = null;
		}

		base.Close();
	}

	public void SpeedUpByCoin()
	{
		// The tutorial flag is true only while the module has started and is not done; a missing
		// module counts as false.
		var hasTutorial = module != null && module.isStarted && !module.IsDone;

		CharacterManager.SpeedUpByGem(
			activeChar,
			Close,
			hasTutorial);
	}

	public void SpeedUpByVideo()
	{
		CharacterManager.SpeedUpByAds(
			activeChar,
			Close);
	}

	private void UpdateLabel()
	{
		// The label always shows the fixed speed-up price constant.
		price.text = CharacterManager.SPEED_UP_PRICE.ToString();
	}
}
