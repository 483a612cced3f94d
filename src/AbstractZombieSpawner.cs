/*
 * Runs a repeating spawn loop for zombie spawners. A coroutine waits spawnDelay, then on each tick
 * lets every attached SpawnDecorator adjust state, spawns if the population gate allows, waits the
 * interval, advances elapsedTime and calls the subclass's OnUpdate hook. Subclasses supply Spawn
 * and the lifecycle hooks, and decorators are told about start, stop and reset. A zap effect is
 * drawn from zapSource to each spawned object.
 */
using UnityEngine;
using System.Collections;

public abstract class AbstractZombieSpawner : MonoBehaviour, ISpawner {
	public float spawnInterval;
	public float spawnDelay;
	public float spawnVariance;

	// VFXs
	public Transform zapSource;
	public GameObject zapEffect;
	public AudioClip[] zapSounds;
	public float zapSize;
	public AudioClip[] dirtSounds;
	public AudioClip[] spawnSound;
	
	public int minZombies;
	public int maxZombies;

	private SpawnDecorator[] _decorators;
	private Pausable _pausable;
	protected bool preventSpawn;

	/// <summary>
	/// Cleared by the first zap in a frame and set again in LateUpdate, so zap and dirt sounds play
	/// at most once per frame however many zombies spawn.
	/// </summary>
	private bool isZapFree;
	// accessors

	public float elapsedTime {get; protected set;}
	public float delta {get; protected set;}

	protected SpawnDecorator[] decorators {
		get {
			// Found once and cached, so decorators added after the first access are not seen.
			if(_decorators == null) _decorators = GetComponents<SpawnDecorator>();
			return _decorators;
		}
	}

	protected Pausable pausable {
		get {
			if(_pausable == null) _pausable = GetComponent<Pausable>();
			return _pausable;
		}
	}

	void Awake() {
		OnAwake();
	}

	void Start() {
		OnStart();
		isZapFree = true;
	}

	void LateUpdate() {
		isZapFree = true;
	}

	protected void GenerateZap(GameObject o) {
		if(zapSounds != null && zapSounds.Length > 0) {
			if(isZapFree) {
				zapSounds.PlayOneShot();
				dirtSounds.PlayOneShot();
				isZapFree = false;
			}
		} 

		Vector3 sourcePos = zapSource.position;
		Vector3 targetPos = o.transform.position;
		Vector2 direction = targetPos-sourcePos;

		GameObject effect = zapEffect.Spawn(sourcePos);
		// The effect is turned to point along the source-to-target line and stretched on x. For
		// example, a target 4 units away with zapSize 2 gives an x scale of 2, so an effect
		// zapSize long at scale 1 reaches the target.
		float zAngle = Mathf.Atan2(direction.y, direction.x)*Mathf.Rad2Deg;
		effect.transform.Rotate(0, 0, zAngle);
		float xScale = direction.magnitude;
		
		effect.transform.localScale = new Vector3(xScale/zapSize, 1f, 1f);
	}


	/// <summary>
	/// Works as a band. Once the count reaches maxZombies, spawning stops and stays stopped until
	/// the count drops below minZombies; between the two, the previous decision holds. With min 3
	/// and max 10, a count of 5 keeps whatever was last decided.
	/// </summary>
	protected virtual bool IsValidToSpawn {
		get {
			if(Zombie.zombies.Count >= maxZombies) {
				preventSpawn = true;
			} else if(Zombie.zombies.Count < minZombies) {
				preventSpawn = false;
			} 

			return !preventSpawn;
		}
	}

	protected virtual float Interval {
		get { return spawnInterval; }
	}

	IEnumerator SpawnCo() {
		if(pausable) yield return StartCoroutine(pausable.WaitForSeconds(spawnDelay));
		else yield return new WaitForSeconds(spawnDelay);

		while(true) {
			foreach(SpawnDecorator s in decorators) {
				s.Modify(this);
			}

			if(IsValidToSpawn) Spawn();
			// delta is set before the wait, so elapsedTime, decorators and OnUpdate on the next
			// tick all use the interval that was actually waited.
			delta = Interval;

			if(pausable) yield return StartCoroutine(pausable.WaitForSeconds(delta));
			else yield return new WaitForSeconds(delta);
			

			elapsedTime += delta;

			OnUpdate();
		}
	}

	#region abstract methods
	protected abstract void OnAwake();
	protected abstract void OnStart();
	protected abstract void OnUpdate();
	protected abstract void Spawn();
	#endregion

	#region public functions
	public virtual void StartSpawn() {
		foreach(SpawnDecorator s in decorators) {
			s.StartSpawn(this);
		}
		// Started by name so that StopSpawn can stop it by the same string.
		StartCoroutine("SpawnCo");
	}

	public virtual	void StopSpawn() {
		StopCoroutine("SpawnCo");
		foreach(SpawnDecorator s in decorators) {
			s.StopSpawn();
		}
	}

	public virtual void Reset() {
		elapsedTime = 0f;
		delta = 0f;

		foreach(SpawnDecorator s in decorators) {
			s.Reset(this);
		}
	}
	#endregion
}
