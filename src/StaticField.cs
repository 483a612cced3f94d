/*
 * Charges a damage field. When its owner is hit or blocks, it strikes the Hit's target for damage
 * scaled by the charge, then drops the charge to zero.
 */
using UnityEngine;

public class StaticField : MonoBehaviour {
	public float damage, interval;
	
	public GameObject staticFieldEffect;
	public AudioClip staticFieldSound;
	
	public GameObject lightningEffect;
	public AudioClip lightningSound;
	
	DefaultBehavior behavior;	
	float _interval;
	/// <summary>
	/// The charge rises linearly after a strike: with interval 2, 0.5 s later _interval is 1.5 and
	/// ratio is 0.25.
	/// </summary>
	float ratio { get { return (interval-_interval) / interval; } }
	
	GameObject _sfEffect;
	Animator _effectAnimator;
	
	void Start() {
		behavior = GetComponent<DefaultBehavior>();
		_sfEffect = staticFieldEffect.Spawn(transform.position);
		_sfEffect.transform.parent = transform;
		_effectAnimator = _sfEffect.GetComponent<Animator>();
		if(staticFieldSound) Audio2DExtension.PlayOneShot(staticFieldSound, false);
	}
	
	void Update() {
		if(_interval > 0)
			_interval = Mathf.Max(0, _interval - Time.deltaTime);
		
		if(_effectAnimator != null)
			_effectAnimator.SetFloat("ratio", ratio);
	}
	
	/// <summary>
	/// Recycles the spawned field effect so it does not remain after this component.
	/// </summary>
	void OnDestroy() {
		if(_sfEffect!=null) {
			_sfEffect.Recycle();
			_sfEffect = null;
		}
	}
	
	void OnHit(Targetable.Hit hit) {
		Strike(hit.target.target);
	}
	
	void OnBlock(Targetable.Hit hit) {
		Strike(hit.target.target);
	}
	
	void Strike(Targetable target) {
		if(ratio > 0) {
			target.Hurt(damage*ratio, target.transform.position, behavior);
			lightningEffect.Spawn(target.transform.position);
			Audio2DExtension.PlayOneShot(lightningSound, false);
			_interval = interval;
		}
	}
}
