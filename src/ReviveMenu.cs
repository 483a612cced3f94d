// The menu BasicGame opens on the player's death: the revive countdown, the free revive while it is offered,
// the Hades revive and giving up.
using UnityEngine;

public class ReviveMenu : MonoBehaviour
{
	public UISlider countdown;
	public GameObject freeButton;

	static BasicGame Game { get { return (BasicGame)GameController.Instance; } }

	void Update()
	{
		countdown.value = Game.reviveTime / Game.reviveMaxTime;
		freeButton.SetActive(Game.freeReviveAvailable);
	}

	public void FreeRevive()
	{
		Game.UseFreeRevive();
	}

	public void HadesRevive()
	{
		Game.UseHadesRevive();
	}

	public void GiveUp()
	{
		Game.Lose();
	}
}
