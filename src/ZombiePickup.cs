/*
 * On pickup, adds the score, increments the combo and shakes the camera rotation by rotationShake
 * for shakeDuration.
 */
using UnityEngine;

public class ZombiePickup : PickUp {
	public int score;
	public float rotationShake;
	public float shakeDuration;

	protected override void OnPickUp (GameObject o)
	{
		RecordMonitor.AddScore (score);

		ComboManager.Instance.AddCombo ();
		GameCamera.Instance.ShakeRotation (rotationShake, shakeDuration, 0);
	}
}
