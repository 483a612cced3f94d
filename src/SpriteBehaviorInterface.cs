/*
 * Relays each Confirm message it receives to the target, which defaults to the parent. Receivers
 * are optional, so a missing handler is ignored.
 */
using UnityEngine;

public class SpriteBehaviorInterface : MonoBehaviour {
	public GameObject target;
	
	void Start() {
		// Needs a parent when no target is set.
		if(!target) 
			target = transform.parent.gameObject;
	}
	
	void ConfirmLand() {
		target.SendMessage("ConfirmLand", SendMessageOptions.DontRequireReceiver);
	}
	
	void ConfirmAttack() {
		target.SendMessage("ConfirmAttack", SendMessageOptions.DontRequireReceiver);
	}
	
	void ConfirmSkill() {
		target.SendMessage("ConfirmSkill", SendMessageOptions.DontRequireReceiver);
	}
	
	void ConfirmHurt() {
		target.SendMessage("ConfirmHurt", SendMessageOptions.DontRequireReceiver);
	}
	
	void ConfirmDead() {
		target.SendMessage("ConfirmDead", SendMessageOptions.DontRequireReceiver);
	}
}
