/*
 * Runs the fever sequence. Fever pauses the other pausable objects, locks the player's controls
 * and physics, and after crumbleTime calls Fly. Fly turns the zombies into debris and tweens the
 * player up to heights[heightLevel]. Tween completion then leads to PrepareToFall and, after 0.5
 * s, to Fall. While isFalling is set, FixedUpdate steers the player by device tilt and spawns
 * zombie pickups until the player drops to finishHeight. FinishFever then restores the stage and
 * player, and ContinueGame re-enables play after finishDelay. The handlers for game start, pause,
 * resume and end are registered in Awake, so GameController.Instance must already exist.
 */
using System;
using System.Collections.Generic;
using DaikonForge.Tween;
using UnityEngine;

public class FeverManager : MonoBehaviour
{
	public static FeverManager Instance
	{
		get;
		private set;
	}

	public float crumbleTime;
	public float[] heights;
	public float flySpeed;
	public float fallSpeed;
	public float speedDiff;
	public float spawnAfter;
	public float minHeight;
	public float distance;
	public float specialDistance;
	public float moveSpeed;
	public float finishHeight;
	public float finishDelay;
	public Vector2 screenOffset;
	public AudioClip crumbleSound;
	public AudioClip explodeSound;
	public AudioClip specialSound;
	public AudioClip stompSound;
	public GameObject fallEffect;
	public GameObject stompEffect;
	public GameObject zombieDebrisPrefab;
	public GameObject zombiePrefab;
	public CoinParticle coinRain;
	public GameObject tiltIndicator;

	Pausable pausable;
	PlayerBehavior player;
	Bouncer bouncer;
	GameObject movingStage;
	GameObject _fallEffect;
	StatModifier fallSpeedModifier;
	bool isFalling;
	bool isSpecial;
	PRD specialPRD;
	/// <summary>
	/// Index into heights; it rises by one after each fever and stops at the last entry.
	/// </summary>
	int heightLevel;
	bool startSpawning;
	int killCount;
	Vector2 lastSpawnPos;
	List<GameObject> generatedObject;
	List<GameObject> toBeDeleted;
	/// <summary>
	/// autoAttack value saved in Fever and restored in ContinueGame.
	/// </summary>
	bool previousAttackState;

	public event Action<float> onFly;
	public event Action<float> onFall;
	public event Action<float> onLand;

	public static void ForceDestroy()
	{
		Destroy(Instance);
		Instance = null;
	}

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		else
		{
			Debug.LogError("More than one instance of " + GetType());
		}

		pausable = GetComponent<Pausable>();

		generatedObject = new List<GameObject>();
		toBeDeleted = new List<GameObject>();
		// Rolled once per fever in Fly to set isSpecial, which picks the spawn spacing and the
		// special sound.
		specialPRD = new PRD(5);

		GameController.Instance.onGameStart += OnGameStart;
		GameController.Instance.onGamePause += OnGamePause;
		GameController.Instance.onGameResume += OnGameResume;
		GameController.Instance.onGameEnd += OnGameEnd;
	}

	void FixedUpdate()
	{
		if (isFalling)
		{
			Vector3 pPos = player.transform.position;

			// Falling ends as soon as the player is at or below finishHeight, checked each physics
			// step.
			if (pPos.y <= finishHeight)
			{
				FinishFever();
			}
			else
			{
				Vector2 velocity = player.motion.velocity;
				// The horizontal speed comes from tilt: acceleration.y times modified speed, with
				// its sign flipped by acceleration.x. For example, y 0.5, speed 4 and positive x
				// give -2.
				velocity.x = Input.acceleration.y * player.stat.modified.speed * Mathf.Sign(Input.acceleration.x) * -1;
				velocity.y = -fallSpeed;
				player.motion.velocity = velocity;

				var s = player.transform.localScale;
				// The sprite is flipped to face the steering direction. Unity's Mathf.Sign returns
				// 1 for zero, so no tilt faces right.
				s.x = Mathf.Sign(velocity.x);
				player.transform.localScale = s;

				if (startSpawning)
				{
					foreach (var r in generatedObject)
					{
						if (r != null)
						{
							// Spawned objects more than 5 units above the player are recycled.
							if (r.transform.position.y - player.transform.position.y > 5)
							{
								r.Recycle();
							}

							// Each spawned object moves by (speedDiff - fallSpeed) per second,
							// which sets how fast it drifts relative to the falling player.
							r.transform.position += new Vector3(0, speedDiff - fallSpeed, 0) * Time.deltaTime;
						}
					}

					float spawnDistance = (!isSpecial) ? distance : specialDistance;

					if (player.transform.position.y > minHeight)
					{
						// A new zombie appears whenever the player's height above the last spawn
						// point is below the spawn spacing, and only above minHeight.
						if (player.transform.position.y - lastSpawnPos.y < spawnDistance)
						{
							var p = movingStage.transform.position;
							float x = p.x;

							// Zombies spawn within 5 units either side of the stage's x and 5
							// units below the player, at a random rotation.
							float zomX = UnityEngine.Random.Range(x - 5f, x + 5f);
							float zomY = player.transform.position.y - 5f;
							var rotation = Quaternion.Euler(new Vector3(0, 0, UnityEngine.Random.Range(0f, 360f)));

							var zom = zombiePrefab.Spawn(new Vector2(zomX, zomY), rotation);

							// Each pickup of a spawned zombie adds one to killCount and refreshes
							// the kill label.
							zom.GetComponent<PickUp>().PickUpEvent += RecordPickup;
							generatedObject.Add(zom);

							lastSpawnPos.x = zomX;
							lastSpawnPos.y = zomY;
						}
					}
				}
			}
		}
	}

	void OnDestroy()
	{
		// The boss handler is added in StartFever, so it is removed here along with the
		// GameController handlers added in Awake.
		if (BasicZombieSpawner.Instance is BossZombieSpawner)
		{
			((BossZombieSpawner)BasicZombieSpawner.Instance).onCrystalDestroyed -= InitiateBossFever;
		}
		GameController.Instance.onGameStart -= OnGameStart;
		GameController.Instance.onGamePause -= OnGamePause;
		GameController.Instance.onGameResume -= OnGameResume;
		GameController.Instance.onGameEnd -= OnGameEnd;
	}

	void OnGameStart()
	{
		ResetFever(GameController.Instance.player);
		StartFever();
	}

	void OnGamePause()
	{
		StopFever();
	}

	void OnGameResume()
	{
		StartFever();
	}

	void OnGameEnd()
	{
		StopFever();
	}

	void RecordPickup()
	{
		killCount++;

		FeverLabel.UpdateKill(killCount);
	}

	void GenerateDebris(Vector3 pos)
	{
		GameObject debris = zombieDebrisPrefab.Spawn(pos);

		// The angle lies in a narrow band around π/2 radians. Since cos·tan equals sin, the
		// velocity is a near-vertical unit vector times flySpeed.
		float angle = UnityEngine.Random.Range(1.5079645f, 1.6336281f);

		debris.rigidbody2D.velocity = new Vector2(Mathf.Cos(angle), Mathf.Cos(angle) * Mathf.Tan(angle)) * flySpeed;
		debris.rigidbody2D.AddTorque(UnityEngine.Random.Range(-1f, 1f));
	}

	void Fly()
	{
		// At least 10 debris pieces appear. Each existing zombie uses one, and the rest spawn at
		// random x near the stage. With 3 zombies, 7 extra pieces spawn at y -2.5; with 10 or
		// more, none do.
		int spawnRemains = 10;

		foreach (var r in Zombie.zombies)
		{
			GenerateDebris(r.transform.position);
			toBeDeleted.Add(r.gameObject);
			spawnRemains--;
		}

		// Recycling runs in a separate pass, so Zombie.zombies is not touched while it is being
		// enumerated if recycling removes entries from it.
		foreach (var r in toBeDeleted)
		{
			r.Recycle();
		}

		toBeDeleted.Clear();

		for (int i = 0; i < spawnRemains; i++)
		{
			float x = movingStage.transform.position.x;
			float randomX = UnityEngine.Random.Range(x - 5f, x + 5f);
			GenerateDebris(new Vector3(randomX, -2.5f));
		}

		if (fallEffect)
		{
			_fallEffect = fallEffect.Spawn(movingStage.transform.position);
			_fallEffect.transform.parent = movingStage.transform;
			_fallEffect.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
		}

		// During the flight the camera stage follows the player vertically only, with no
		// smoothing.
		movingStage.GetComponent<Follow>().xAxis = false;
		movingStage.GetComponent<Follow>().yAxis = true;
		movingStage.GetComponent<Follow>().smoothing = false;

		isSpecial = specialPRD.isProc;

		Vector3 pPos = player.transform.position;
		pPos.y = heights[heightLevel];
		// The duration is the target height divided by flySpeed. For height 20 and flySpeed 10 it
		// is 2 s, and the sprite tweens below then start at 1 s and last 0.75 s.
		float tweenDuration = heights[heightLevel] / flySpeed;

		if (explodeSound)
			explodeSound.PlayOneShot();

		// Reaching the top calls PrepareToFall, and the sprite rotation's completion calls
		// CheckSpecial.
		Tween.MoveTo(player.transform, pPos).SetDuration(tweenDuration).SetEasing(TweenEasingFunctions.EaseOutQuad).SetUpdateType(TweenUpdateType.FixedUpdate).SetAutoCleanup(true).OnCompleted(PrepareToFall).Play();
		Tween.MoveTo(player.sprite, new Vector3(-0.8f, 0.3f), true).SetDuration(0.75f).SetDelay(tweenDuration - 1).SetAutoCleanup(true).Play();
		Tween.RotateTo(player.sprite, new Vector3(0, 0, -70)).SetDuration(0.75f).SetDelay(tweenDuration - 1).SetAutoCleanup(true).OnCompleted(CheckSpecial).Play();

		if (onFly != null)
			onFly(tweenDuration);
	}

	void PrepareToFall(TweenBase sender)
	{
		// The tilt indicator is shown at once, and physics falling begins half a second later.
		CoroutineHelper.DoAfter(this, 0.5f, Fall);
		UIController.Instance.Show(tiltIndicator);
	}

	void Fall()
	{
		if (_fallEffect != null)
			_fallEffect.transform.rotation = Quaternion.identity;

		movingStage.GetComponent<Follow>().offset = screenOffset;
		// Physics is switched back on here; Fever made the body kinematic so the rise tween could
		// drive it.
		player.rigidbody2D.isKinematic = false;
		player.GetComponent<FeverObject>().Activate();
		player.sprite.localPosition = new Vector3(-0.3f, 0, 0);
		player.sprite.rotation = Quaternion.Euler(new Vector3(0, 0, -45));

		player.PlayAnimation("fever");
		player.Include();
		// Replaces the player's speed with moveSpeed at priority 20; FixedUpdate reads the
		// modified speed for tilt steering, and FinishFever removes this same instance.
		fallSpeedModifier = new StatModifier { amount = moveSpeed, func = StatModifier.Func.Rep, priority = 20 };
		player.stat.AddModifier(fallSpeedModifier);

		isFalling = true;
		startSpawning = false;

		// Spawning waits spawnAfter seconds, and the spawn spacing is measured from the player's
		// position at the start of the fall.
		CoroutineHelper.DoAfter(this, spawnAfter, () => { startSpawning = true; });
		lastSpawnPos = new Vector2(player.transform.position.x, player.transform.position.y);

		FeverLabel.ShowKill();
		FeverLabel.UpdateKill(killCount);

		// The shake length estimates the fall time as height over fallSpeed.
		float tweenDuration = heights[heightLevel] / fallSpeed;

		float baseShake = 0.15f;
		if (BasicZombieSpawner.Instance is BossZombieSpawner)
			((BossZombieSpawner)BasicZombieSpawner.Instance).UpdateBoss();
		GameCamera.Instance.Shake(new Vector2(baseShake, baseShake), tweenDuration, 0f, true);

		if (onFall != null)
			onFall(tweenDuration);
	}

	void CheckSpecial(TweenBase sender)
	{
		if (isSpecial)
		{
			if (specialSound)
				specialSound.PlayOneShot();
		}
	}

	void FinishFever()
	{
		// Cleared first so FixedUpdate stops steering and spawning from the next step.
		isFalling = false;

		if (_fallEffect != null)
			_fallEffect.Recycle();

		movingStage.GetComponent<Follow>().xAxis = true;
		movingStage.GetComponent<Follow>().yAxis = false;
		movingStage.GetComponent<Follow>().smoothing = true;
		movingStage.GetComponent<Follow>().offset = new Vector2(0, 0);
		movingStage.transform.position = new Vector2(movingStage.transform.position.x, 0);

		player.sprite.localPosition = new Vector3(0, 0, 0);
		player.sprite.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
		player.PlayAnimation("idle");
		player.GetComponent<FeverObject>().Deactivate();

		player.stat.RemoveModifier(fallSpeedModifier);
		player.motion.Stand();
		player.Move();
		player.motion.velocity = Vector2.zero;
		player.GetComponent<PlayerControl>().activeMove = false;

		foreach (var r in generatedObject)
		{
			if (r != null)
			{
				r.Recycle();
			}
		}

		generatedObject.Clear();

		// With three heights, successive fevers use index 0, 1, 2, 2 and so on.
		heightLevel = Mathf.Min(heightLevel + 1, heights.Length - 1);

		coinRain.Play(killCount);
		FeverLabel.HideKill();

		if (stompSound)
			stompSound.PlayOneShot();

		if (stompEffect)
			stompEffect.Spawn(player.transform.position);

		GameCamera.Instance.Shake(new Vector2(0, 0.5f), 1f);

		if (onLand != null)
			onLand(killCount / coinRain.emissionRate);

		CoroutineHelper.DoAfter(this, finishDelay, ContinueGame);
	}

	void ContinueGame()
	{
		// Undoes the lockdown from Fever: attack state, controls, relic, bouncer, the global pause
		// and this object's ignore flag.
		player.weapon.autoAttack = previousAttackState;
		player.GetComponent<PlayerControl>().Enable();
		player.GetComponent<PlayerControl>().activeAttack = true;
		player.GetComponent<PlayerControl>().activeMove = true;
		player.GetComponent<PlayerControl>().activeJump = true;
		player.GetComponent<PlayerControl>().activeSkill = true;
		player.GetComponent<PlayerControl>().activeZeus = true;
		player.GetComponent<PlayerControl>().activePoseidon = true;

		var r = player.GetComponent<EquipRelic>();

		if (r != null)
			r.enabled = true;

		player.motion.Stand();
		player.motion.velocity = Vector2.zero;
		bouncer.enabled = true;
		Pausable.ResumeObject();
		pausable.ignoreThis = false;
		Audio2D.Instance.PlayBGM(1);
	}

	void Fever()
	{
		// Nothing happens if the player's target is already dead.
		if (player.target.IsDead)
			return;

		// This object is flagged as ignored before the global pause, and ContinueGame clears the
		// flag.
		pausable.ignoreThis = true;
		Pausable.PauseObject();

		var r = player.GetComponent<EquipRelic>();

		if (r != null)
			r.enabled = false;

		player.Exclude();
		player.motion.Stand();
		player.motion.velocity = Vector2.zero;

		previousAttackState = player.weapon.autoAttack;
		player.weapon.autoAttack = false;

		// Kinematic so the rise tween in Fly moves the player without physics interfering.
		player.rigidbody2D.isKinematic = true;
		player.GetComponent<PlayerControl>().Disable();
		bouncer.enabled = false;
		killCount = 0;

		if (crumbleSound)
			crumbleSound.PlayOneShot();

		GameCamera.Instance.Shake(new Vector2(0.1f, 0.1f), crumbleTime);
		CoroutineHelper.DoAfter(this, crumbleTime, Fly);

		RecordMonitor.RecordFever();
	}
	
	public void InitiateNormalFever()
	{
		Fever();
	}

	public void InitiateBossFever()
	{
		Fever();
	}

	/// <summary>
	/// Called on game start and resume; StopFever is its inverse on pause and end, so the boss
	/// handler is attached only while play is active.
	/// </summary>
	public void StartFever()
	{
		pausable.ignoreThis = false;
		pausable.Resume();

		if (BasicZombieSpawner.Instance is BossZombieSpawner)
			((BossZombieSpawner)BasicZombieSpawner.Instance).onCrystalDestroyed += InitiateBossFever;
	}

	public void StopFever()
	{
		pausable.Pause();
		pausable.ignoreThis = true;

		if (BasicZombieSpawner.Instance is BossZombieSpawner)
			((BossZombieSpawner)BasicZombieSpawner.Instance).onCrystalDestroyed -= InitiateBossFever;
	}

	public void ResetFever(GameObject playerObj)
	{
		player = playerObj.GetComponent<PlayerBehavior>();
		bouncer = playerObj.GetComponent<Bouncer>();
		// The stage is found by name, and Fly, Fall and FinishFever all depend on it being
		// present.
		movingStage = GameObject.Find("MovingStage");
		heightLevel = 0;
		isSpecial = false;
		killCount = 0;

		FeverLabel.HideKill();
	}
}
