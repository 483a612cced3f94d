/*
 * Recycles this object on Awake or any frame where the game state equals, or differs from, the
 * chosen state, depending on equality.
 */
using UnityEngine;

public class ForceDestroyOnGameState : MonoBehaviour
{
	public enum Equality
	{
		Equals,
		NotEquals
	}

	public GameController.GameState state;
	public Equality equality;

	void Awake()
	{
		CheckState();
	}

	void Update()
	{
		CheckState();
	}

	private void CheckState()
	{
		// Without a GameController the object is recycled right away.
		if (GameController.Instance == null)
		{
			gameObject.Recycle();
			return;
		}

		switch (equality)
		{
			case Equality.Equals:
				if (GameController.Instance.state == state)
					gameObject.Recycle();

				break;

			case Equality.NotEquals:
				if (GameController.Instance.state != state)
					gameObject.Recycle();

				break;
		}
	}
}
