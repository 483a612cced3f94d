/*
 * Moves the object at a constant velocity in world units per scaled second.
 */
using UnityEngine;

public class Scroll : MonoBehaviour {
	public Vector3 velocity;
	
	private void Update() {
		transform.position += velocity * Time.deltaTime;
	}
}
