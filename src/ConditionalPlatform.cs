using UnityEngine;

// Ignore player collision on platform's trigger zone
public class ConditionalPlatform : MonoBehaviour {
	Collider2D platform;		// Target collider for ignoring

	/// <summary>
	/// Uses the first non-trigger collider as the solid platform; if none exists, platform stays
	/// null.
	/// </summary>
	void Awake(){
		foreach(var p in GetComponents<Collider2D>()){
			if(p.isTrigger == false){
				platform = p;
				break;
			}
		}
	}

	// Toggle collision checker
	void OnTriggerStay2D(Collider2D other){
			// Reapplied every frame while any collider is inside the trigger zone, not just the
			// player.
			Physics2D.IgnoreCollision (platform, other, true);
	}

	// Restore collision
	void OnTriggerExit2D(Collider2D other){
			// Collision returns only once the other collider leaves the trigger zone.
			Physics2D.IgnoreCollision (platform, other, false);
	}
}
