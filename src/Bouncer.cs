/*
 * While the object is alive, on a bounceOn layer and moving down, forces a jump, calls Bounce on
 * each Bounceable among the grounds found, plays bounceClip and sends OnBounce with the ground
 * count.
 */
using UnityEngine;

public class Bouncer : MonoBehaviour {
	
	public float bounceSpeed = 15f;
	public LayerMask bounceOn;
	public LayerMask realGround;
	public float minHeight = -0.5f;
	public float interval = 0.5f;
	public AudioClip bounceClip;
	public GameObject trailEffect;
	public GameObject stompEffect;

	private float _interval;
	private bool isBouncing;
	private DefaultBehavior behavior;
	private GroundChecker groundChecker;

	void Start() {
		behavior = GetComponent<DefaultBehavior>();
		groundChecker = GetComponentInChildren<GroundChecker>();
	}

	void Update() {
		if (!behavior.target.IsDead && groundChecker.onGround && groundChecker.CheckLayer(bounceOn)) {
			// Requiring downward velocity stops the bounce from firing again while the object is
			// still rising off the surface.
			if (behavior.motion.velocity.y < 0) {
				behavior.motion.ForceJump();
				for (int i = 0; i < groundChecker.groundCount; i++) {
					Component bounceable = groundChecker.groundData[i].transform.gameObject.GetComponent(typeof(Bounceable));
					if (bounceable) {
						((Bounceable) bounceable).Bounce();
					}
				}
				if (bounceClip) {
					bounceClip.PlayOneShot();
				}
				// DontRequireReceiver lets the message go out even when no component handles
				// OnBounce.
				SendMessage("OnBounce", groundChecker.groundCount, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

}
