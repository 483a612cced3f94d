/*
 * When a 2D trigger is entered by a collider whose parent has a PickUp component and a
 * Rigidbody2D, that parent's velocity is set to throwVelocity.
 */
using UnityEngine;

public class PickupChecker : MonoBehaviour {
	public Vector2 throwVelocity;

	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.transform.parent) {
			GameObject go = col.transform.parent.gameObject;
			if (go.GetComponent<PickUp> () && go.rigidbody2D != null) {
				go.rigidbody2D.velocity = throwVelocity;
			}
		}
	}
}
