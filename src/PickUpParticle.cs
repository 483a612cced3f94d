/*
 * This is the base for collectible drops that run their own physics on a Unity particle system.
 * Play resets state and starts emitting. Each Update then emits the next batch, reads the
 * particles out and applies gravity, gravity-source pull, plane bounces and lifetime countdown,
 * then writes them back. A particle overlapping a collider in the filter mask is collected: the
 * subclass receives the collider's parent object (or its own object), listeners are notified and
 * the particle is killed. Once all particles are dead, the object is recycled or emptied.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class PickUpParticle : MonoBehaviour
{
	/// <summary>
	/// Each transform defines a collision plane through its position, with its local up as the
	/// normal. These are converted once in Start, so moving them later has no effect.
	/// </summary>
	public Transform[] planeRefs;
	public int count;
	public int emissionRate;
	public float friction;
	public float bounciness;
	public bool playOnStart;
	public bool destroyNotAlive;

	public LayerMask filter;
	public AudioClip dropSound;
	public AudioClip pickUpSound;
	public GameObject pickUpEffect;

	public AnimationCurve deathAlpha;

	/// <summary>
	/// This is the delay in seconds after Play before particles can be collected or pulled by
	/// gravity sources.
	/// </summary>
	public float pickUpDelay = 0.5f;
	/// <summary>
	/// This value is used as each particle's starting lifetime in seconds.
	/// </summary>
	public float destroyAfter = 10F;

	private ParticleSystem ps;
	private ParticleSystem.Particle[] particles;

	private Plane[] planes;

	private bool isEmitting;
	private int emittedCount;

	private float _pickUpDelay;

	/// <summary>
	/// This is a one-slot buffer for the overlap test, so only one collider per particle is
	/// reported.
	/// </summary>
	private Collider2D[] collided;
	private bool isAlive;

	private List<GravitySource> validGravitySource;

	private event Action PickUpEvent;

	#region Monobehavior
	protected virtual void Awake ()
	{
		ps = GetComponent<ParticleSystem> ();
		collided = new Collider2D[1];

		validGravitySource = new List<GravitySource> ();
	}

	void Start ()
	{
		planes = new Plane[planeRefs.Length];
		for (int i = 0; i < planeRefs.Length; i++) {
			Transform plane = planeRefs [i];
			planes [i] = new Plane (plane.rotation * Vector3.up, plane.position);
		}

		if (playOnStart) {
			Play ();
		}
	}

	void Update ()
	{
		Emit ();

		// Only Play sets isAlive, and Play also allocates the particle buffer, so this block never
		// sees a null buffer.
		if (isAlive) {
			validGravitySource.Clear ();
			// Gravity sources are filtered by the concrete subclass type on every frame.
			Type pickUpParticleType = this.GetType ();
			foreach (var source in GravitySource.gravitySources.Values) {
				if (source.IsValid (pickUpParticleType)) {
					validGravitySource.Add (source);
				}
			}

			int numParticles = ps.GetParticles (particles);
			int numDead = 0;
			for (int i = 0; i < numParticles; i++) {
				ParticleSystem.Particle p = particles [i];

				// Collection runs before the lifetime update, so a collected particle (lifetime
				// -1) is counted as dead in this same pass.
				if (_pickUpDelay <= 0) {
					p = PickUp (p);
				}
				p = UpdateLife (p);

				if (p.lifetime > 0) {
					if (_pickUpDelay <= 0) {
						p = PullToGravity (p);
					}
					p = TranslateParticle (p);
					p = CheckCollision (p);
					p = PromptDeath (p);
				} else {
					numDead++;
				}
				particles [i] = p;
			}

			if (_pickUpDelay > 0) {
				_pickUpDelay -= Time.deltaTime;
			}

			ps.SetParticles (particles, numParticles);
			// Pausing stops Unity's own simulation, so only this script moves the particles.
			ps.Pause ();

			// With zero particles this reads 0 >= 0, so an empty system counts as finished.
			if (numDead >= numParticles) {
				if (destroyNotAlive) {
					gameObject.Recycle ();
				} else {
					ps.SetParticles (particles, 0);
					isAlive = false;
				}
			}
		} else {
			if (destroyNotAlive) {
				gameObject.Recycle ();
			}
		}
	}

	protected virtual void OnDestroy ()
	{
		PickUpEvent = null;
	}
	#endregion
	#region abstract
	protected abstract void OnPickUp (GameObject o);
	#endregion
	#region Utility function
	private void InvokePickUpEvent ()
	{
		if (PickUpEvent != null) {
			PickUpEvent ();
		}
	}

	private void Emit ()
	{
		if (isEmitting) {
			int emitCount = 0;
			// An emissionRate of 0 emits all of the particles in one frame.
			if (emissionRate == 0) {
				emitCount = count;
				ps.Emit (emitCount);
			} else {
				// For example, a rate of 30 at 0.02 s per frame gives ceil(0.6) = 1 particle per
				// frame. The running total may pass count, but maxParticles is set to count.
				emitCount = Mathf.CeilToInt (emissionRate * Time.deltaTime);
				ps.Emit (emitCount);
			}
			if (emitCount > 0 && dropSound != null) {
				dropSound.PlayOneShot ();
			}
			emittedCount += emitCount;

			if (emittedCount >= count) {
				isEmitting = false;
			}
		}
	}

	private ParticleSystem.Particle PickUp (ParticleSystem.Particle p)
	{
		float radius = p.size * 0.5f;
		if (Physics2D.OverlapCircleNonAlloc (p.position, radius, collided, filter) > 0) {
			if (pickUpSound) {
				pickUpSound.PlayOneShot ();
			}
			if (pickUpEffect) {
				pickUpEffect.Spawn (p.position);
			}

			OnPickUp (collided [0].transform.parent != null ? 
				collided [0].transform.parent.gameObject : collided [0].gameObject);
			InvokePickUpEvent ();
			p.lifetime = -1;
		}
		return p;
	}

	private ParticleSystem.Particle UpdateLife (ParticleSystem.Particle p)
	{
		p.lifetime -= Time.deltaTime;
		return p;
	}

	private ParticleSystem.Particle PullToGravity (ParticleSystem.Particle p)
	{
		foreach (var source in validGravitySource) {
			p.velocity = source.ApplyForce (p.position, p.velocity);
		}

		return p;
	}

	private ParticleSystem.Particle TranslateParticle (ParticleSystem.Particle p)
	{
		// Velocity is updated before position, so the move uses this frame's new velocity.
		p.velocity += (Vector3)Physics2D.gravity * Time.deltaTime;
		p.position += p.velocity * Time.deltaTime;
		return p;
	}

	private ParticleSystem.Particle CheckCollision (ParticleSystem.Particle p)
	{
		float radius = p.size * 0.5f;
		foreach (Plane plane in planes) {
			float distance = plane.GetDistanceToPoint (p.position);
			// A particle closer than its radius is pushed out along the normal. Only motion into
			// the plane is then changed: the normal part is reversed and scaled by bounciness, and
			// the tangential part is scaled by 1 - friction. With normal up, velocity (2,-4),
			// bounciness 0.5 and friction 0.25, the result is (1.5,2).
			if (distance <= radius) {
				float reverseSize = radius - distance;
				p.position += plane.normal * reverseSize;

				float comp = Vector3.Dot (plane.normal, p.velocity);
				if ((comp < 0)) {
					Vector3 parallel = comp * plane.normal;
					Vector3 orthogonal = p.velocity - parallel;
					p.velocity = -1.0f * bounciness * parallel + orthogonal * (1 - friction);
				}
			}
		}
		return p;
	}

	private ParticleSystem.Particle PromptDeath (ParticleSystem.Particle p)
	{
		// The fade applies during the last second, reading the curve from 0 to 1. At lifetime 0.25
		// it reads the curve at 0.75.
		if (p.lifetime <= 1) {
			Color c = Color.white;
			c.a = deathAlpha.Evaluate (1 - p.lifetime);
			p.color = c;
		} else {
			p.color = Color.white;
		}

		return p;
	}

	#endregion
	#region Implementation function
	public void Play ()
	{
		ps.startLifetime = destroyAfter;
		particles = new ParticleSystem.Particle[count];

		ps.maxParticles = count;
		ps.emissionRate = emissionRate;

		isEmitting = true;
		emittedCount = 0;

		_pickUpDelay = pickUpDelay;

		isAlive = true;

		// Simulating zero time with restart clears any particles left from an earlier run.
		ps.Simulate (0, true, true);
	}

	public void Play (int count)
	{
		// This overwrites the configured count for later plain Play calls as well.
		this.count = count;
		Play ();
	}

	public void AddListener (Action pickUpEvent)
	{
		PickUpEvent += pickUpEvent;
	}

	public void RemoveListener (Action pickUpEvent)
	{
		PickUpEvent -= pickUpEvent;
	}
	#endregion
	#region Debug
	void OnDrawGizmos ()
	{
		if (Application.isEditor && Application.isPlaying) {
			Gizmos.color = Color.red;
			if (isAlive && particles != null) {
				foreach (ParticleSystem.Particle p in particles) {
					if (p.lifetime > 0) {
						Gizmos.DrawWireSphere (p.position, p.size * 0.5f);
					}
				}
			}
		}
	}
	#endregion
}
