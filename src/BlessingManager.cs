/*
 * Runs the three blessing powers, their stock and the rolls that grant them, as a scene singleton.
 * On game start it loads prefabs and audio clips from the path fields one after another, and on
 * game end it drops them. Stock lives in Store, keyed by each BlessingType's name. Free rolls are
 * gated by server time since the last roll, and paid rolls cost gems. Zeus queues zombies and
 * strikes them one at a time every 0.1 s. Poseidon hits or clears every zombie at once. Hades
 * revives at a cost that doubles each time and offers a gem purchase when stock is short.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Manager for blessings system
/// </summary>
public class BlessingManager : MonoBehaviour {
	/// <summary>
	/// Set by the first instance to wake. Any later instance logs an error and leaves it unchanged.
	/// </summary>
	public static BlessingManager Instance { get; private set; }
	
	/// <summary>
	/// Value that Reset copies into usageLimit. It caps Zeus and Poseidon casts but not Hades.
	/// </summary>
	public int maxBlessings;
	/// <summary>
	/// Cooldown between free rolls, in the same units as the server time's ToUnix value.
	/// </summary>
	public int regenDuration;
	
	# region resources
	/// <summary>
	/// Resource paths that LoadAssets turns into the matching underscore fields.
	/// </summary>
	public string zeusSequence;
	public string lightingBolt;
	public string poseidonSequence;
	public string wave;
	public string hadesCharacter;
	public string zombieDebrisPrefab;
	
	public string lightingBoltSound;
	public string zeusSound;
	public string waveSound;
	public string poseidonSound;
	public string sequenceSound;
	
	/// <summary>
	/// In WashOut, non-boss zombies whose body mass exceeds this are damaged instead of being
	/// turned into debris.
	/// </summary>
	public float maxWeight;
	/// <summary>
	/// Fraction of MaxHealth dealt by Zeus to bosses and by Poseidon. For example, 0.25 against
	/// 1000 MaxHealth deals 250.
	/// </summary>
	public float damageOnBoss;
	
	/// <summary>
	/// Gem cost of one PaidRoll.
	/// </summary>
	public int rollPrice;
	/// <summary>
	/// Gem cost of each Hades token the player is short of when reviving.
	/// </summary>
	public int revivePrice;
	
	public string confirmGemDialog;
	public TutorialModule reviveModule;
	
	#endregion
	/// <summary>
	/// Null until LoadAssets fills them and again after UnloadAssets. The effect and sound calls
	/// below skip themselves while they are null.
	/// </summary>
	private GameObject _zeusSequence;
	private GameObject _lightingBolt;
	private GameObject _poseidonSequence;
	private GameObject _wave;
	private GameObject _hadesCharacter;
	private GameObject _zombieDebrisPrefab;
	
	private AudioClip _lightingBoltSound;
	private AudioClip _zeusSound;
	private AudioClip _waveSound;
	private AudioClip _poseidonSound;
	private AudioClip _sequenceSound;

	private GameObject _confirmGemDialog;
	
	public bool isAbleToRoll {
		get {
			// True once GetDifference reports no cooldown left.
			return GetDifference() <= 0f;
		}
	}
	
	/// <summary>
	/// Remaining Zeus and Poseidon casts. UseBlessing decrements it and Reset refills it.
	/// </summary>
	public SecureInt usageLimit { get; private set; }
	
	/// <summary>
	/// Zombies waiting for a Zeus strike. It is non-empty while a strike chain runs, and UseZeus
	/// refuses to cast in that state.
	/// </summary>
	private List<Zombie> strikeQueue;
	/// <summary>
	/// Strikes landed in the current chain. It is reported and zeroed when the queue empties.
	/// </summary>
	private int killCount;
	
	private PlayerBehavior _player;
	private PlayerBehavior player {
		get {
			// Looked up once from GameController's player and cached after that.
			if (_player == null) {
				var player = GameController.Instance.player;
				_player = player.GetComponent<PlayerBehavior>();
			}
			
			return _player;
		}
	}

	private void Awake() {
		if (Instance == null) {
			Instance = this;
		}
		else {
			Debug.LogError("More than one instance of " + GetType());
		}
		
		strikeQueue = new List<Zombie>();
		killCount = 0;
	}
	
	private void Start() {
		// These subscriptions are removed again in OnDestroy.
		ApplicationController.Instance.onStartGameAsync += LoadAssets;
		ApplicationController.Instance.onEndGame += UnloadAssets;
	}
	
	private void OnDestroy() {
		ApplicationController.Instance.onStartGameAsync -= LoadAssets;
		ApplicationController.Instance.onEndGame -= UnloadAssets;
	}
	
	/// <summary>
	/// Each yield waits for the previous load to finish, so assets arrive in this order.
	/// </summary>
	private IEnumerator LoadAssets() {
		yield return ResourceManager.LoadAsync<GameObject>(zeusSequence, obj => {
			_zeusSequence = obj;
		});
		
		yield return ResourceManager.LoadAsync<GameObject>(lightingBolt, obj => {
			_lightingBolt = obj;
		});
		
		yield return ResourceManager.LoadAsync<GameObject>(poseidonSequence, obj => {
			_poseidonSequence = obj;
		});
		
		yield return ResourceManager.LoadAsync<GameObject>(wave, obj => {
			_wave = obj;
		});
		
		yield return ResourceManager.LoadAsync<GameObject>(hadesCharacter, obj => {
			_hadesCharacter = obj;
		});
		
		yield return ResourceManager.LoadAsync<GameObject>(zombieDebrisPrefab, obj => {
			_zombieDebrisPrefab = obj;
		});
		
		yield return ResourceManager.LoadAsync<AudioClip>(lightingBoltSound, obj => {
			_lightingBoltSound = obj;
		});
		
		yield return ResourceManager.LoadAsync<AudioClip>(zeusSound, obj => {
			_zeusSound = obj;
		});
		
		yield return ResourceManager.LoadAsync<AudioClip>(waveSound, obj => {
			_waveSound = obj;
		});
		
		yield return ResourceManager.LoadAsync<AudioClip>(poseidonSound, obj => {
			_poseidonSound = obj;
		});
		
		yield return ResourceManager.LoadAsync<AudioClip>(sequenceSound, obj => {
			_sequenceSound = obj;
		});
		
		yield return ResourceManager.LoadAsync<GameObject>(confirmGemDialog, obj => {
			_confirmGemDialog = obj;
		});
	}
	
	private void UnloadAssets() {
		_zeusSequence = null;
		_lightingBolt = null;
		_poseidonSequence = null;
		_wave = null;
		_hadesCharacter = null;
		_zombieDebrisPrefab = null;
		
		_lightingBoltSound = null;
		_zeusSound = null;
		_waveSound = null;
		_poseidonSound = null;
		_sequenceSound = null;
	
		_confirmGemDialog = null;
	}
	
	/// <summary>
	/// Returns the cooldown left. For example, with regenDuration 3600, a last roll at 1000 and now
	/// at 1600, it returns 3000. At 4600 or later it returns 0.
	/// </summary>
	public float GetDifference() {
		var current = ApplicationController.Instance.GetBackendService().ServerTime.ToUnix();
		var last = PlayerDataManager.Instance.blessingLastRoll;
		var difference = (float) (current - last);
		
		if (difference >= regenDuration) {
			return 0f;
		}
		
		return (regenDuration - difference);
	}
	
	private GameObject GenerateDebris(Vector3 pos) {
		// Spins the debris to a random angle between 180 and 360 degrees and pushes it right at 5
		// units per second.
		var obj = _zombieDebrisPrefab.Spawn<GameObject>(pos, Quaternion.Euler(new Vector3(0, 0, Random.Range(180f, 360f))));
		obj.rigidbody2D.velocity = new Vector2(5, 0);
		
		return obj;
	}
	
	private IEnumerator WaitAndStrike() {
		yield return new WaitForSeconds(0.1f);
		Strike();
	}
	
	/// <summary>
	/// Takes the head of the queue and hits it, then schedules itself 0.1 s later until the queue
	/// is empty. At that point it records killCount and resets it.
	/// </summary>
	private void Strike() {
		if (strikeQueue.Count > 0) {
			var target = strikeQueue[0];
			strikeQueue.RemoveAt(0);
			
			if (target != null) {
				// Only living targets take damage. A target that is already dead still gets the
				// bolt, the shake and a killCount increment.
				if (!target.target.IsDead) {
					if (target.characterType == CharacterType.Boss)  {
						target.animator.SetTrigger("scorched");
						target.target.Hurt(target.target.MaxHealth * damageOnBoss, target.GetPosition());
						
					} else {
						target.sprite.GetComponent<SpriteRenderer>().color = Color.black;
						target.target.Dead(player);
					}
				}
				
				var pos = target.transform.position;
				// Flattens z so the bolt spawns on the 2D plane.
				pos.z = 0;
				
				if (_lightingBolt) {
					_lightingBolt.Spawn<GameObject>(pos);
				}
				
				if (_lightingBoltSound) {
					_lightingBoltSound.PlayOneShot();
				}
				
				GameCamera.Instance.Shake(new Vector2(0, 0.5f), 0.5f);
				killCount++;
			}
			
			if (strikeQueue.Count > 0) {
				this.DoAfter(0.1f, Strike);
			} else {
				RecordMonitor.RecordBlessingKillCount(killCount);
				killCount = 0;
			}
		}
	}
	
	/// <summary>
	/// Bosses that are alive lose damageOnBoss of their MaxHealth. Heavy zombies take the same hit
	/// without the alive check. Lighter zombies leave debris and are recycled after the loop.
	/// </summary>
	private IEnumerator WashOut() {
		yield return new WaitForSeconds(0.1f);
		
		var debris = new List<GameObject>();
		
		foreach (var zombie in Zombie.zombies) {
			if (zombie.characterType == CharacterType.Boss) {
				if (!zombie.target.IsDead) {
					zombie.target.Hurt(zombie.target.MaxHealth * damageOnBoss, zombie.transform.position, 
						GameController.Instance.player.GetComponent<DefaultBehavior>());
				}
			} else {
				if (zombie.motion.body.mass > maxWeight) {
					zombie.target.Hurt(zombie.target.MaxHealth * damageOnBoss, zombie.transform.position, 
						GameController.Instance.player.GetComponent<DefaultBehavior>());
				} else {
					GenerateDebris(zombie.transform.position);
					debris.Add(zombie.gameObject);
				}
			}
		}
		
		foreach (var obj in debris) {
			obj.Recycle();
		}
		
		if (_wave) {
			_wave.Spawn<GameObject>();
		}
		
		if (_waveSound) {
			_waveSound.PlayOneShot();
		}
	}
	
	/// <summary>
	/// Spawns Hades at x and z 0, level with the player's y.
	/// </summary>
	private void SummonHades() {
		if (GameController.Instance != null) {
			var pos = Vector3.zero;
			pos.y = GameController.Instance.player.transform.position.y;
			
			_hadesCharacter.Spawn<GameObject>(pos);
			
			Analytics.RecordSpecialAction(StageManager.playedStage, "action_special_hades", Zombie.zombies.Count);
		}
	}
	
	private List<BlessingType> Roll(int min, int max) {
		// The integer Random.Range excludes max, so Roll(1, 4) grants 1 to 3 rewards. Each reward
		// is one of the BlessingType values 0 to 2.
		var rerollCount = Random.Range(min, max);
		var rewards = new List<BlessingType>();
		
		for (var i = 0; i < rerollCount; i++) {
			var reward = (BlessingType) Random.Range(0, 3);
			AddBlessing(reward);
			rewards.Add(reward);
		}
			
		return rewards;
	}
	
	public void AddBlessing(BlessingType type) {
		Store.Give(type.ToString());
	}
	
	public int GetBlessing(BlessingType type) {
		return Store.GetBalance(type.ToString());
	}
	
	/// <summary>
	/// Charges rollPrice gems and returns 1 to 3 rewards. It returns null if the purchase fails.
	/// </summary>
	public List<BlessingType> PaidRoll() {
		var request = new NonStoreRequest("currency_gem", rollPrice);
		request.Buy();
		
		if (request.result) {
			return Roll(1, 4);
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns null while on cooldown. The very first roll reports all three types but only grants
	/// the types with zero stock, and it does not start the cooldown. Later rolls grant 0 to 3
	/// rewards and restart the cooldown.
	/// </summary>
	public List<BlessingType> FreeRoll() {
		if (isAbleToRoll) {
			List<BlessingType> rerollResult = null;
			
			if (SecurePrefs.GetInt("first_roll", 0) == 0) {
				SecurePrefs.SetInt("first_roll", 1);
				rerollResult = new List<BlessingType>();
				
				rerollResult.Add(BlessingType.blessing_hades);
				rerollResult.Add(BlessingType.blessing_poseidon);
				rerollResult.Add(BlessingType.blessing_zeus);
				
				if (hadesCount < 1) {
					AddBlessing(BlessingType.blessing_hades);
				}
				
				if (poseidonCount < 1) {
					AddBlessing(BlessingType.blessing_poseidon);
				}
				
				if (zeusCount < 1) {
					AddBlessing(BlessingType.blessing_zeus);
				}
			}
			else {
				rerollResult = Roll(0, 4);
				DisableFreeRoll();
			}
			
			return rerollResult;
		}
		
		return null;
	}
	
	public void DisableFreeRoll() {
		// Stamps the last roll time with server time, so GetDifference returns the full
		// regenDuration.
		PlayerDataManager.Instance.blessingLastRoll = (long) ApplicationController.Instance.GetBackendService().ServerTime.ToUnix();
		UIController.Instance.CheckAvailableSpin();
	}
	
	/// <summary>
	/// Takes amount from stock only when enough is held. Hades ignores usageLimit, while the other
	/// types also need usageLimit above zero. It returns false without taking anything otherwise.
	/// </summary>
	private bool UseBlessing(BlessingType type, int amount = 1) {
		if (GetBlessing(type) >= amount) {
			if (type == BlessingType.blessing_hades) {
				Store.Take(type.ToString(), amount);
					
				RecordMonitor.RecordBlessing(type);
				return true;
			}
			else {
				if (usageLimit > 0) {
					Store.Take(type.ToString(), amount);
					
					usageLimit--;
					RecordMonitor.RecordBlessing(type);
					return true;
				}
			}
		}
		
		return false;
	}
	
	public void CastZeus(string source = null) {
		foreach(var zombie in Zombie.zombies) {
			if (!zombie.target.IsDead) {
				// The first living zombie is always queued, and each later one with a 75% chance.
				// The zombies are appended to any existing queue.
				if (strikeQueue.Count == 0 || Random.value < 0.75f) {
					strikeQueue.Add(zombie);
				}
			}
		}
		
		// Pausing stays blocked for 0.1 s while the cast starts.
		GameController.Instance.isPausable = false;
		
		if (_sequenceSound) {
			_sequenceSound.PlayOneShot();
		}
		
		if (_zeusSound) {
			_zeusSound.PlayOneShot();
		}
		
		if (_zeusSequence) {
			UIController.Instance.Show(_zeusSequence);
		}
		
		this.DoAfter(0.1f, () => {
			GameController.Instance.isPausable = true;
		});
		
		Analytics.RecordSpecialAction(StageManager.playedStage, "action_special_zeus", strikeQueue.Count, source);
		StartCoroutine(WaitAndStrike());
	}
	
	/// <summary>
	/// Refuses outside the Run state, while pausing is blocked, when the player is absent or dead,
	/// or while a previous strike chain is still queued.
	/// </summary>
	public bool UseZeus() {
		if (GameController.Instance == null) return false;
		if (!GameController.Instance.isPausable) return false;
		if (GameController.Instance.state != GameController.GameState.Run) return false;
		if (GameController.Instance.player == null) return false;
		
		var player = GameController.Instance.player.GetComponent<PlayerBehavior>();
		if (player.target.IsDead) return false;
		if (strikeQueue.Count > 0) return false;
		
		if (UseBlessing(BlessingType.blessing_zeus)) {
			CastZeus();
			return true;
		}
		return false;
	}
	
	public void CastPoseidon(string source = null) {
		GameController.Instance.isPausable = false;
		
		if (_sequenceSound) {
			_sequenceSound.PlayOneShot();
		}
		
		if (_poseidonSound) {
			_poseidonSound.PlayOneShot();
		}
		
		if (_poseidonSequence) {
			UIController.Instance.Show(_poseidonSequence);
		}
		
		this.DoAfter(0.1f, () => {
			GameController.Instance.isPausable = true;
		});
		
		Analytics.RecordSpecialAction(StageManager.playedStage, "action_special_poseidon", Zombie.zombies.Count, source);
		StartCoroutine(WashOut());
	}
	
	/// <summary>
	/// Same guards as UseZeus, without the queue check.
	/// </summary>
	public bool UsePoseidon() {
		if (GameController.Instance == null) return false;
		if (!GameController.Instance.isPausable) return false;
		if (GameController.Instance.state != GameController.GameState.Run) return false;
		if (GameController.Instance.player == null) return false;
		
		var player = GameController.Instance.player.GetComponent<PlayerBehavior>();
		if (player.target.IsDead) return false;
		
		if (UseBlessing(BlessingType.blessing_poseidon)) {
			CastPoseidon();
			return true;
		}
		
		return false;
	}
	
	public bool FreeHades() {
		SummonHades();
		return true;
	}

	/// <summary>
	/// Until reviveModule is done, the tutorial starts and Hades is summoned for free. After that
	/// the cost is 2^counter tokens, so counter 3 needs 8. When stock is short, time stops and a
	/// dialog offers the missing tokens for gems. For example, needing 4 with 1 in stock leaves 3,
	/// which at revivePrice 10 costs 30. The method returns false in that case.
	/// </summary>
	public bool UseHades(int counter = 0) {
		if (!reviveModule.IsDone) {
			reviveModule.StartModule(TutorialManager.Instance);
			return FreeHades();
		}
		
		var needed = (int) Mathf.Pow(2, counter);
		
		if (UseBlessing(BlessingType.blessing_hades, needed)) {
			SummonHades();
			return true;
		}
		
		Time.timeScale = 0;
		
		var stock = GetBlessing(BlessingType.blessing_hades);
		var left = needed - stock;
		var price = revivePrice * left;
		
		var yes = new System.Action(ForceUseHades);
		var no = new System.Action(JustContinue);
		
		UIController.Instance.Show(_confirmGemDialog, 
			Localization.Get("dialog.title.NotEnoughHades"), 
			Localization.Get("dialog.message.BuyTokenWithGem"), 
			left.ToString("#,0"), 
			price.ToString("#,0"), 
			yes, 
			no
		);
		
		return false;
	}
	
	private void JustContinue() {
		Time.timeScale = 1;
	}
	
	/// <summary>
	/// Recomputes the need from RevivableGame.reviveCounter. On a successful purchase it takes the
	/// remaining stock, resumes time, summons and revives, then logs the spend 0.5 s later. A
	/// failed purchase only resumes time.
	/// </summary>
	private void ForceUseHades() {
		if (GameController.Instance != null) {
			if (GameController.Instance is RevivableGame) {
				var needed = Mathf.Pow(2, (int) ((RevivableGame) GameController.Instance).reviveCounter);
				var stock = GetBlessing(BlessingType.blessing_hades);
				var left = needed - stock;
				var price = revivePrice * left;
				
				var request = new NonStoreRequest("currency_gem", (int) price, () => {
					UseBlessing(BlessingType.blessing_hades, stock);
					Time.timeScale = 1;
					SummonHades();
					((RevivableGame) GameController.Instance).ForceRevive();
				
					Coroutiner.WaitAndDo(0.5f, () => {
						Analytics.RecordGemSpend("spend_type_revive", (int) price, Store.gem);
					});
				}, () => {
					Time.timeScale = 1;
				});
				
				request.Buy();
			}
		}
	}
	
	public void Reset() {
		usageLimit = maxBlessings;
	}
	
	public int zeusCount {
		get { 
			return GetBlessing(BlessingType.blessing_zeus);
		}
	}
	
	public int poseidonCount {
		get {
			return GetBlessing(BlessingType.blessing_poseidon);
		}
	}
	
	public int hadesCount {
		get {
			return GetBlessing(BlessingType.blessing_hades);
		}
	}
}
