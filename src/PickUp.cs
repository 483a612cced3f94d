// Base of the pickups that are objects of their own (ZombiePickup, Power, VirtualItemPickUp): after a short delay a
// character of the filter layers that touches one collects it; magnets (GravitySource) pull it like PickUpParticle's coins.
using System;
using UnityEngine;

public abstract class PickUp : MonoBehaviour {
	public LayerMask filter;
	public float radius = 0.5f;
	public AudioClip pickUpSound;
	public GameObject pickUpEffect;

	public float pickUpDelay = 0.5f;
	// Zero or less keeps it until picked up.
	public float destroyAfter = 10f;

	public event Action PickUpEvent;

	float _pickUpDelay;
	float life;
	Collider2D[] collided = new Collider2D[1];

	/// <summary>
	/// Pooled pickups start their delay and lifetime again on each spawn.
	/// </summary>
	protected virtual void OnEnable() {
		_pickUpDelay = pickUpDelay;
		life = destroyAfter;
	}

	protected virtual void OnDestroy() {
		PickUpEvent = null;
	}

	void Update() {
		// During the delay it can be neither collected nor pulled, so a drop first flies out.
		if (_pickUpDelay > 0) {
			_pickUpDelay -= Time.deltaTime;
			return;
		}

		if (Physics2D.OverlapCircleNonAlloc(transform.position, radius, collided, filter) > 0) {
			if (pickUpSound) pickUpSound.PlayOneShot();
			if (pickUpEffect) pickUpEffect.Spawn(transform.position);

			// A collider on a child object stands for its parent character.
			Transform t = collided[0].transform;
			OnPickUp(t.parent != null ? t.parent.gameObject : t.gameObject);
			if (PickUpEvent != null) PickUpEvent();
			gameObject.Recycle();
			return;
		}

		Rigidbody2D body = rigidbody2D;
		if (body != null) {
			Type type = GetType();
			foreach (var source in GravitySource.gravitySources.Values) {
				if (source.IsValid(type)) body.velocity = source.ApplyForce(transform.position, body.velocity);
			}
		}

		if (destroyAfter > 0) {
			life -= Time.deltaTime;
			if (life <= 0) gameObject.Recycle();
		}
	}

	protected abstract void OnPickUp(GameObject o);
}
