// Buttons of the in-game menus over the running game mode: pause on the InGameMenu, resume on the PauseMenu.
using UnityEngine;

public class GameMenu : MonoBehaviour
{
	public void Pause()
	{
		GameController.Instance.PauseGame();
	}

	public void Resume()
	{
		GameController.Instance.ResumeGame();
	}
}
