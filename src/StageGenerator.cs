// Puts a stage into the main scene: its backdrop on the StageDisplayManager
// and, to play it, its game mode prefab (StageData.game) in place of the last one.
using System.Collections;
using UnityEngine;

public static class StageGenerator
{
	static GameObject game;

	public static Coroutine GenerateStage(bool forPlay)
	{
		return GenerateStage(StageManager.playedStage, forPlay);
	}

	public static Coroutine GenerateStage(Stage stage, bool forPlay)
	{
		return Coroutiner.StartCoroutineDelegate(Generate(stage, forPlay));
	}

	static IEnumerator Generate(Stage stage, bool forPlay)
	{
		if (game != null)
		{
			game.Recycle();
			game = null;
		}
		StageData data = StageManager.GetStageData(stage);
		StageDisplayManager.Instance.Show(0f, data.display, false);
		yield return null;

		if (forPlay)
		{
			game = ResourceManager.Load<GameObject>(data.game).Spawn();
			yield return null;
		}
	}

	// The main menu's backdrop moves: its scrolling layers run.
	public static void InitializeMovingStage()
	{
		foreach (Scroll scroll in StageDisplayManager.Instance.GetComponentsInChildren<Scroll>(true))
			scroll.enabled = true;
	}
}
