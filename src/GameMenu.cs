// Buttons over the running game mode: pause on the control GUI, resume on the PauseMenu.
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
