/*
 * Collects the RecordData of a single run and publishes matching mission events. StartRecord
 * subscribes to the day/night and combo callbacks and starts a repeating score tick. The static
 * Record and Add methods, called from gameplay, update _record. StopRecord unsubscribes, stops the
 * tick and stamps playTime; SubmitRecord pays out coins, items and experience and passes the
 * record to PlayerDataManager. Mission events go out only while isRecording, but _record keeps
 * changing and achievements keep being reported outside that window. ResetRecord should come
 * before StartRecord, because it sets startTime and the kill baseline.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RecordMonitor : MonoBehaviour {
	public static RecordMonitor Instance { get; private set; }
	
	/// <summary>
	/// Returns a copy of the struct. Value fields changed on that copy do not reach the monitor,
	/// but a dictionary that already exists is shared.
	/// </summary>
	public static RecordData record { get { return Instance._record; } }
	/// <summary>
	/// Compares this run's score with the score held in PlayerDataManager's totalRecord.
	/// </summary>
	public static bool isHighScore { get { return Instance._record.score > PlayerDataManager.Instance.totalRecord.score; } }
	
	public static int score { get { return Instance._record.score; } }
	public static int coinCollected { get { return Instance._record.coinCollected; } }
	public static int gemCollected { get {
			SecureInt count = 0;
			Instance._record.collectedItems.TryGetValue("currency_gem", out count);
			return count;
		} }
	public static int normalCollected { get {
			SecureInt count = 0;
			// chests[0] and chests[1] are the two IDs that SubmitRecord leaves out of the Store
			// payout.
			Instance._record.collectedItems.TryGetValue(RelicManager.chests[0].storeId, out count);
			return count;
		} }
	public static int pandoraCollected { get {
			SecureInt count = 0;
			Instance._record.collectedItems.TryGetValue(RelicManager.chests[1].storeId, out count);
			return count;
		} }
	public static int expGained { get { return Instance._record.expGained; } }
	
	
	public const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";
	
	public bool isRecording { get; private set; }
	public bool isSubmitted { get; private set; }
	public float scoreInterval = 1;
	public int scorePerInterval = 5;
	public float forcedMultiplier = 1;
	/// <summary>
	/// Starts from the lifetime kill total, so the step in RecordKill that fires every clusterSize
	/// kills counts across runs.
	/// </summary>
	static int lastZombieCount;
	static int clusterSize = 10;
	float startTime;
	RecordData _record;
	
	void Awake() {
		if(Instance == null) {
			Instance = this;
		} else {
			Debug.LogError("More than one instance of " + GetType());
		}
	}
	
	void AddScore() {
		AddScore(scorePerInterval);
	}
	
	public void StartRecord() {
		DayTimeController.Instance.AddListener(RecordToNight, RecordToDay);
		ComboManager.Instance.AddListener(RecordCombo);
		// Calls the parameterless AddScore by name every scoreInterval seconds of scaled time. If
		// that method is renamed, the tick stops without a compile error.
		InvokeRepeating("AddScore", scoreInterval, scoreInterval);
		isRecording = true;
	}
	
	public void StopRecord() {
		DayTimeController.Instance.RemoveListener(RecordToNight, RecordToDay);
		ComboManager.Instance.RemoveListener(RecordCombo);
		// Uses unscaled time, so paused spans count toward playTime. startTime comes from
		// ResetRecord.
		this._record.playTime = Time.unscaledTime - startTime;
		// Set to 1 so that adding records with operator+ counts one game per run.
		this._record.totalGamesPlayed = 1;
		// With no argument, CancelInvoke cancels every Invoke on this component, not just
		// AddScore.
		CancelInvoke();
		isRecording = false;
	}
	
	public void ResetRecord(int charID) {
		startTime = Time.unscaledTime;
		this._record = new RecordData();
		this._record.charId = charID;
		isSubmitted = false;
		lastZombieCount = PlayerDataManager.Instance.totalRecord.totalZombiesKilled;
	}
	
	public void SubmitRecord() {
		Store.AddCoin(_record.coinCollected);
		foreach(KeyValuePair<string, SecureInt> pair in _record.collectedItems) {
			// Chest items are not given through Store here. All other collected items are given
			// with their collected count.
			if(!pair.Key.Equals(RelicManager.chests[0].storeId) && !pair.Key.Equals(RelicManager.chests[1].storeId))
				Store.Give(pair.Key, pair.Value, true);
		}
		CharacterManager.AddExp(_record.charId, _record.expGained);
		PlayerDataManager.Instance.SaveRecord(_record);
		isSubmitted = true;
	}
	
	#region Static Record Methods
	static void RecordToDay(float transTime) {
		// The cycle count rises whether or not recording is on; only the mission event depends on
		// isRecording.
		Instance._record.totalCycleChange++;
		if(Instance.isRecording)
			MissionManager.Instance.Publish("CycleChangeToDay", 1);
	}
	
	static void RecordToNight(float transTime) {
		Instance._record.totalCycleChange++;
		if(Instance.isRecording)
			MissionManager.Instance.Publish("CycleChangeToNight", 1);
	}
	
	/// <summary>
	/// Keeps the highest combo seen; the event carries the current combo.
	/// </summary>
	static void RecordCombo(int combo) {
		Instance._record.highestCombo = Mathf.Max(combo, Instance._record.highestCombo);
		if(Instance.isRecording)
			MissionManager.Instance.Publish("Combo", combo);
	}
	
	public static void AddScore(int value) {
		int _combo = ComboManager.Instance.combo;
		// The multiplier is round(200·k/(1+k)) with k = 0.0055·combo, which approaches 200 as
		// combo grows. Combo 0 gives 0, which is raised to 1 on the next line. Combo 100 gives k =
		// 0.55 and round(70.97) = 71, so a tick of 5 with forcedMultiplier 1 adds 355.
		int _additionalScoreMultiplier = Mathf.RoundToInt(200 * (_combo * (0.0055f)) / (1 + _combo * (0.0055f)));
		// The cast truncates after forcedMultiplier is applied: 5·1·1.5 = 7.5 adds 7.
		Instance._record.score += (int)(value * Mathf.Max(1, _additionalScoreMultiplier) * Instance.forcedMultiplier);
		// The mission event carries the running score, not the amount just added.
		if(Instance.isRecording)
			MissionManager.Instance.Publish("Score", Instance._record.score);
	}
	
	public static void AddCoin(int value) {
		Instance._record.coinCollected += value;
		if(Instance.isRecording)
			MissionManager.Instance.Publish("CoinPick", value);
	}
	
	public static void AddExp(int value) {
		Instance._record.expGained += value;
	}
	
	public static void AddItem(string storeID, int count) {
		Instance._record.AddItem(storeID, count);
	}
	
	/// <summary>
	/// Besides counting, every clusterSize-th lifetime kill reports one achievement step. With 95
	/// kills stored before the run, the fifth kill of this run makes lastZombieCount 100 and
	/// reports. The almanac check runs on every kill.
	/// </summary>
	public static void RecordKill(Zombie zombie) {
		switch(zombie.characterType) {
		case CharacterType.Boss:
			if(Instance.isRecording)
				MissionManager.Instance.Publish("KillBoss", 1);
			break;
		}
		Instance._record.totalZombiesKilled++;
		Instance._record.AddKill(zombie.data.id, 1);
		if(Instance.isRecording) {
			MissionManager.Instance.Publish("Kill", 1);
			MissionManager.Instance.Publish("KillSkin" + zombie.skin.id, 1);
		}
		//zombie hunter
		if(++lastZombieCount % clusterSize == 0)
			GameService.Instance.ReportAchievement("kill_100000", 1, 10000);
		//zombieahllic
		if(PlayerDataManager.Instance.GetUnlockedZombiesCount() >= ZombieManager.GetSkinCount())
			GameService.Instance.ReportAchievement("complete_almanac", 1, 1);
	}
	
	public static void RecordSpawn(CharacterType target) {
		Instance._record.totalZombiesSpawned++;
	}
	
	public static void RecordJump() {
		Instance._record.totalJump++;
		if(Instance.isRecording)
			MissionManager.Instance.Publish("Jump", 1);
	}
	
	public static void RecordBounce(int bouncedZombies) {
		Instance._record.totalBounce++;
		Instance._record.totalZombieBounced += bouncedZombies;
		if(Instance.isRecording) {
			MissionManager.Instance.Publish("Bounce", 1);
			MissionManager.Instance.Publish("ZombieBounced", bouncedZombies);
		}
	}
	
	public static void RecordBounceCombo(int bounceCombo) {
		Instance._record.highestZombieBouncedCombo = Mathf.Max(bounceCombo, Instance._record.highestZombieBouncedCombo);
		if(Instance.isRecording)
			MissionManager.Instance.Publish("ZombieBouncedCombo", bounceCombo);
	}
	
	public static void RecordIdleTime(float idleTime) {
		Instance._record.longestIdleTime = Mathf.Max(idleTime, Instance._record.longestIdleTime);
		Instance._record.totalIdleTime += idleTime;
		if(Instance.isRecording)
			MissionManager.Instance.Publish("IdleTime", idleTime);
	}
	
	public static void RecordGroundTravel(float distance) {
		Instance._record.totalDistanceTravelledOnGround += distance;
		Instance._record.totalDistanceTravelled += distance;
		if(Instance.isRecording) {
			MissionManager.Instance.Publish("TravelGround", distance);
			MissionManager.Instance.Publish("Travel", distance);
		}
	}
	
	public static void RecordAirTravel(float distance) {
		Instance._record.totalDistanceTravelledOnAir += distance;
		Instance._record.totalDistanceTravelled += distance;
		if(Instance.isRecording) {
			MissionManager.Instance.Publish("TravelAir", distance);
			MissionManager.Instance.Publish("Travel", distance);
		}
	}
	
	public static void RecordDamageDealt(float damage) {
		Instance._record.highestDamageDealt = Mathf.Max(damage, Instance._record.highestDamageDealt);
		Instance._record.totalDamageDealt += damage;
		if(Instance.isRecording)
			MissionManager.Instance.Publish("Damage", damage);
	}
	
	public static void RecordCritical() {
		Instance._record.totalCritical++;
		if(Instance.isRecording)
			MissionManager.Instance.Publish("Critical", 1);
	}
	
	public static void RecordBlock() {
		Instance._record.totalBlock++;
		if(Instance.isRecording)
			MissionManager.Instance.Publish("Block", 1);
	}
	
	public static void RecordDodge() {
		Instance._record.totalDodge++;
		if(Instance.isRecording)
			MissionManager.Instance.Publish("Dodge", 1);
	}
	
	/// <summary>
	/// Publishes only when a new longest time is set, unlike the other Record methods.
	/// </summary>
	public static void RecordUnharmedTime(float unharmedTime) {
		if(unharmedTime > Instance._record.longestTimeUnharmed) {
			Instance._record.longestTimeUnharmed = unharmedTime;
			if(Instance.isRecording)
				MissionManager.Instance.Publish("UnharmedTime", unharmedTime);
		}
	}
			
	public static void RecordDamageTaken(float damage) {
		Instance._record.highestDamageTaken = Mathf.Max(damage, Instance._record.highestDamageTaken);
		Instance._record.totalDamageTaken += damage;
		if(Instance.isRecording)
			MissionManager.Instance.Publish("DamageTaken", damage);
	}
	
	public static void RecordDamageHealed(float damage) {
		Instance._record.totalDamageHealed += damage;
		if(Instance.isRecording)
			MissionManager.Instance.Publish("DamageHealed", damage);
	}
	
	public static void RecordSkill(int targetCount) {
		Instance._record.totalSkillUsed++;
		Instance._record.highestZombiesHitPerSkill = Mathf.Max(targetCount, Instance._record.highestZombiesHitPerSkill);
		if(Instance.isRecording) {
			MissionManager.Instance.Publish("SkillUse", 1);
			MissionManager.Instance.Publish("SkillHit", targetCount);
		}
	}
	
	public static void RecordFever() {
		Instance._record.highestFever++;
		Instance._record.totalFever++;
		if(Instance.isRecording)
			MissionManager.Instance.Publish("Fever", 1);
	}
	
	/// <summary>
	/// Blessing types not matched below still raise totalBlessingsUsed and the generic Blessing
	/// event.
	/// </summary>
	public static void RecordBlessing(BlessingType blessingType) {
		switch(blessingType) {
		case BlessingType.blessing_zeus:
			Instance._record.totalZeusBlessingUsed++;
			if(Instance.isRecording)
				MissionManager.Instance.Publish("BlessingZeus", 1);
			GameService.Instance.ReportAchievement("zeus_100", 1, 100);
			break;
		case BlessingType.blessing_poseidon:
			Instance._record.totalPoseidonBlessingUsed++;
			if(Instance.isRecording)
				MissionManager.Instance.Publish("BlessingPoseidon", 1);
			GameService.Instance.ReportAchievement("poseidon_100", 1, 100);
			break;
		case BlessingType.blessing_hades:
			Instance._record.totalHadesBlessingUsed++;
			if(Instance.isRecording)
				MissionManager.Instance.Publish("BlessingHades", 1);
			GameService.Instance.ReportAchievement("hades_100", 1, 100);
			break;
		}
		Instance._record.totalBlessingsUsed++;
		if(Instance.isRecording)
			MissionManager.Instance.Publish("Blessing", 1);
	}
	
	public static void RecordBlessingKillCount(int killCount) {
		Instance._record.highestZombiesKilledPerBlessing = (Mathf.Max(killCount, Instance._record.highestZombiesKilledPerBlessing));
		if(Instance.isRecording)
			MissionManager.Instance.Publish("BlessingKill", killCount);
	}
	
	public static void RecordRevive() {
		Instance._record.totalRevive++;
		if(Instance.isRecording)
			MissionManager.Instance.Publish("Revive", 1);
	}
	
	public static void RecordDeath(CharacterType killer) {
		Instance._record.totalDeath++;
		if(Instance.isRecording)
			MissionManager.Instance.Publish("Death", 1);
		//sucide
		GameService.Instance.ReportAchievement("die_100", 1, 100);
	}
	#endregion
}
