/*
 * Wave spawner kept as a single Instance. Each Spawn call may add a golden zombie through a
 * pseudo-random proc, spawns the next wave from spawnTable, records analytics after the first
 * wave, restarts the wave timer and raises onWaveSpawned. The timer counts down by delta each
 * tick, and a new wave comes only once it runs out or no zombies remain, still subject to the base
 * min/max gate. Night turns on rage, which stretches the wave interval by rageWaveMultiplier.
 */
using UnityEngine;
using System;

/// <summary>
/// Controlls zombie spawn speed and position
/// </summary>
public class BasicZombieSpawner : AbstractZombieSpawner, ISpawnByWave {
	// pre-calculated by Player's golden chance
	public static int goldyID; 
	public static int goldenChance;
	/// <summary>
	/// Rebuilt whenever goldenChance changes, so the PRD state is kept across spawns and starts
	/// over only on a change of chance.
	/// </summary>
	protected static PRD goldenPRD {
		get {
			if(_goldenPRD == null || _goldenPRD.probability != goldenChance) {
				_goldenPRD = new PRD(goldenChance);
			}
			return _goldenPRD;
		}
	}
	private static PRD _goldenPRD;

	public static BasicZombieSpawner Instance {get; private set;}

	/// <summary>
	/// Destroys this component, not its GameObject, and clears Instance so another spawner can
	/// register.
	/// </summary>
	public static void ForceDestroy() {
		Destroy(Instance);
		Instance = null;
	}

	public float waveInterval;

	public WaveList spawnTable;

	public float rageWaveMultiplier;
	protected bool isRage;

	public float waveTimer {get; protected set;}
	public int waveCounter {get; protected set;}
	public int zombieKilledCount {get; protected set;}

	private event Action waveEvent;
	public event Action onWaveSpawned {
		add {
			waveEvent += value;
		}
		remove {
			waveEvent -= value;
		}
	}

	protected override void OnAwake() {
		if(Instance == null) {
			Instance = this;
		} else {
			Debug.LogError("More than one instance of " + this.GetType());
			// Only this component is removed, and the return keeps the duplicate from registering
			// day/night listeners.
			Destroy(this);
			return;
		}

		if(DayTimeController.Instance != null) {
			DayTimeController.Instance.AddListener(OnNight, OnDay);
		}
	}

	protected override void OnStart() {
	}

	protected override void OnUpdate() {
		waveTimer -= delta;
	}

	protected override void Spawn() {
		SpawnGolden();
		SpawnFromTable();

		// The first wave is not recorded. Later waves report how long the wave lasted; for
		// example, an interval of 30 with 12 left on the timer reports 18, with the trigger
		// "nozombie" because the timer had not run out.
		if(++waveCounter > 1) {
			float maxInterval = isRage ? waveInterval * rageWaveMultiplier : waveInterval;
			string triggerCase = waveTimer <= 0 ? "wave_trigger_timeout" : "wave_trigger_nozombie";
			Analytics.RecordNewWave(StageManager.playedStage, triggerCase, maxInterval-waveTimer, waveCounter);
		}

		ResetWaveTimer();

		if(waveEvent != null) waveEvent.Invoke();
	}

	protected void SpawnGolden() {
		if(goldenPRD.isProc) {
			if(spawnVariance > 0) {
				CoroutineHelper.DoAfter<int, GameObject>(this, UnityEngine.Random.Range(0f, spawnVariance), id => SpawnZombie(id), goldyID);
			} else {
				SpawnZombie(goldyID);
			}
		} 
	}

	protected void SpawnFromTable() {
		SpawnWave(spawnTable.GetWave());
	}

	protected override bool IsValidToSpawn {
		get {
			// While time remains and zombies are alive, spawning is blocked; otherwise the base
			// band rule decides.
			return waveTimer > 0 && Zombie.zombies.Count > 0 ? false : base.IsValidToSpawn;
		}
	}

	protected void ResetWaveTimer() {
		if(isRage) waveTimer = waveInterval*rageWaveMultiplier;	
		else waveTimer = waveInterval;
	}

	protected virtual void RegisterKill(Zombie killedZombie) {
		// Unsubscribes so this kill is counted once; the next SpawnZombie of the same object
		// subscribes again.
		killedZombie.onDead -= RegisterKill;
		
		zombieKilledCount += killedZombie.crystalValue;
	}

	private void OnNight(float transTime) {
		isRage = true;
	}

	private void OnDay(float transTime) {
		isRage = false;
	}

	public void SpawnWave(WaveData waveData) {
		spawnSound.PlayOneShot();
		for(int i=0; i<waveData.spawnList.Count; i++) {
			int zid, skinid;
			GameObject o;

			var pair = waveData.spawnList[i];
			zid = pair.zombieId;
			skinid = waveData.spawnList[i].skinId;

			o = SpawnZombie(zid, skinid);
			waveData.RegisterSpawnedObject(o);

			if(spawnVariance > 0f) {
				GroundRiser gr = o.GetComponent<GroundRiser>();
				// Takes over the rise from GroundRiser, giving each zombie 0.5 s plus a random
				// delay of up to spawnVariance so that a wave comes out staggered.
				if(gr != null && gr.raiseOnStart == true) {
 					gr.raiseOnStart = false;
 					float delay = 0.5f;
 					delay += UnityEngine.Random.Range(0f, spawnVariance);
					gr.RiseFromGround(1f, 0.5f, delay, true); 
				}
			}
		}
	}

	/// <summary>
	/// A negative skinId, as in the default of -1, uses the lookup without a skin.
	/// </summary>
	public GameObject SpawnZombie(int id, int skinId = -1) {
		GameObject zObj = null;
		if(skinId < 0) {
			zObj = ZombieManager.GetZombie(id, transform.position);
		} else {
			zObj = ZombieManager.GetZombie(id, skinId, transform.position);
		}

		foreach(SpawnDecorator s in decorators) {
			s.Decorate(zObj);
		}

		// Every spawned zombie feeds its crystalValue into zombieKilledCount on death through
		// RegisterKill.
		zObj.GetComponent<Zombie>().onDead += RegisterKill;
		GenerateZap(zObj);

		return zObj;
	}

	public override void Reset() {
		spawnTable.ResetCounter();
		waveCounter = 0;
		zombieKilledCount = 0;
		// The base reset runs last, so decorators reset after the wave and kill counters are
		// cleared.
		base.Reset();
	}
}
