/*
 * Holds the statistics of a run: plain counters plus two dictionaries created on demand, item
 * counts keyed by store ID and kill counts keyed by an int id. operator+ merges two records. It
 * sums the total fields and takes the larger value of score and of each highest or longest field,
 * so a running total can be built by adding one run at a time.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public struct RecordData {
	public int charId;
	public float playTime;
	public int totalGamesPlayed;
	public SecureInt score;
	public SecureInt coinCollected;
	public SecureInt coinSpent;
	public SecureInt expGained;
	public int totalCycleChange;
	/// <summary>
	/// In a default struct these dictionaries are null, and the properties create them on first
	/// read. Because the struct is a value type, a copy made before that first read gets its own
	/// dictionary, while copies made after it share the same dictionary object.
	/// </summary>
	Dictionary<string, SecureInt> _collectedItems;
	public Dictionary<string, SecureInt> collectedItems { get {
			if(_collectedItems == null)
				_collectedItems = new Dictionary<string, SecureInt>();
			return _collectedItems;
		} }
	//kill
	public int totalZombiesKilled;
	Dictionary<int, int> _killCount;
	public Dictionary<int, int> killCount { get {
			if(_killCount == null)
				_killCount = new Dictionary<int, int>();
			return _killCount;
		} }
	//spawn
	public int totalZombiesSpawned;
	//jump, bounce
	public int totalJump;
	public int totalBounce;
	public int totalZombieBounced;
	//always record highest bounce combo
	public int highestZombieBouncedCombo;
	//idle
	//always record "idle time", "idle time added to total"
	public float longestIdleTime;
	public float totalIdleTime;
	//travel ground, air
	//increment "travel distance" per travel
	public float totalDistanceTravelledOnGround;
	public float totalDistanceTravelledOnAir;
	public float totalDistanceTravelled;
	//combo
	//always record highest combo
	public int highestCombo;
	//damage dealt
	//always record "damage", "damage added to total"
	public float highestDamageDealt;
	public float totalDamageDealt;
	//critical, block, dodge
	public int totalCritical;
	public int totalBlock;
	public int totalDodge;
	//unharmed, damage taken, damage healed
	//always record "unharmed time", "damage" and "healed amount"
	public float longestTimeUnharmed;
	public float highestDamageTaken;
	public float totalDamageTaken;
	public float totalDamageHealed;
	//skill
	//save "skill use count" and "zombie affected"
	public int totalSkillUsed;
	public int highestZombiesHitPerSkill;
	//fever
	//fever stack
	public int highestFever;
	public int totalFever;
	//blessing
	public int totalZeusBlessingUsed;
	public int totalPoseidonBlessingUsed;
	public int highestZombiesKilledPerBlessing;
	public int totalHadesBlessingUsed;
	public int totalBlessingsUsed;
	//revive
	public int totalRevive;
	//death
	public int totalDeath;
	
	
	/// <summary>
	/// Adds count to the amount already stored for storeID and creates the entry on first use. A
	/// negative count lowers the total.
	/// </summary>
	public void AddItem(string storeID, int count) {
		SecureInt itemCount = 0;
		collectedItems.TryGetValue(storeID, out itemCount);
		collectedItems[storeID] = itemCount + count;
	}
	
	/// <summary>
	/// Kills accumulate the same way: AddKill(7, 1) called twice leaves killCount[7] at 2.
	/// </summary>
	public void AddKill(int id, int count) {
		if(killCount.ContainsKey(id))
			killCount[id] += count;
		else
			killCount.Add(id, count);
	}
	
	public static RecordData operator+(RecordData a, RecordData b) {
		RecordData re = new RecordData();
		re.playTime = a.playTime + b.playTime;
		// Each run's record carries the 1 set in RecordMonitor.StopRecord, so this sum counts
		// runs.
		re.totalGamesPlayed = a.totalGamesPlayed + b.totalGamesPlayed;
		// Score takes the maximum, not the sum. Adding runs that scored 300 and 500 gives 500, so
		// a total record holds the best single score.
		re.score = Mathf.Max(a.score, b.score);
		re.coinCollected = a.coinCollected + b.coinCollected;
		re.coinSpent = a.coinSpent + b.coinSpent;
		re.expGained = a.expGained + b.expGained;
		re.totalCycleChange = a.totalCycleChange + b.totalCycleChange;
		re.totalZombiesKilled = a.totalZombiesKilled + b.totalZombiesKilled;
		// Copies a's kill counts so that merging b leaves a's dictionary unchanged. For example, a
		// {1:2} plus b {1:3, 4:1} gives {1:5, 4:1}.
		re._killCount = new Dictionary<int, int>(a.killCount);
		foreach(KeyValuePair<int, int> pair in b.killCount) {
			if(re.killCount.ContainsKey(pair.Key))
				re.killCount[pair.Key] += pair.Value;
			else
				re.killCount.Add(pair.Key, pair.Value);
		}
		re.totalZombiesSpawned = a.totalZombiesSpawned + b.totalZombiesSpawned;
		re.totalJump = a.totalJump + b.totalJump;
		re.totalBounce = a.totalBounce + b.totalBounce;
		re.totalZombieBounced = a.totalZombieBounced + b.totalZombieBounced;
		// Highest and longest fields use Mathf.Max, while the other fields add. A longestIdleTime
		// of 4 and 9 gives 9, while a totalIdleTime of 10 and 20 gives 30.
		re.highestZombieBouncedCombo = Mathf.Max(a.highestZombieBouncedCombo, b.highestZombieBouncedCombo);
		re.longestIdleTime = Mathf.Max(a.longestIdleTime, b.longestIdleTime);
		re.totalIdleTime = a.totalIdleTime + b.totalIdleTime;
		re.totalDistanceTravelledOnGround = a.totalDistanceTravelledOnGround + b.totalDistanceTravelledOnGround;
		re.totalDistanceTravelledOnAir = a.totalDistanceTravelledOnAir + b.totalDistanceTravelledOnAir;
		re.totalDistanceTravelled = a.totalDistanceTravelled + b.totalDistanceTravelled;
		re.highestCombo = Mathf.Max(a.highestCombo, b.highestCombo);
		re.highestDamageDealt = Mathf.Max(a.highestDamageDealt , b.highestDamageDealt);
		re.totalDamageDealt = a.totalDamageDealt + b.totalDamageDealt;
		re.totalCritical = a.totalCritical + b.totalCritical;
		re.totalBlock = a.totalBlock + b.totalBlock;
		re.totalDodge = a.totalDodge + b.totalDodge;
		re.longestTimeUnharmed = Mathf.Max(a.longestTimeUnharmed, b.longestTimeUnharmed);
		re.highestDamageTaken = Mathf.Max(a.highestDamageTaken, b.highestDamageTaken);
		re.totalDamageTaken = a.totalDamageTaken + b.totalDamageTaken;
		re.totalDamageHealed = a.totalDamageHealed + b.totalDamageHealed;
		re.totalSkillUsed = a.totalSkillUsed + b.totalSkillUsed;
		re.highestZombiesHitPerSkill = Mathf.Max(a.highestZombiesHitPerSkill, b.highestZombiesHitPerSkill);
		re.highestFever = Mathf.Max(a.highestFever, b.highestFever);
		re.totalFever = a.totalFever + b.totalFever;
		re.totalZeusBlessingUsed = a.totalZeusBlessingUsed + b.totalZeusBlessingUsed;
		re.totalPoseidonBlessingUsed = a.totalPoseidonBlessingUsed + b.totalPoseidonBlessingUsed;
		re.highestZombiesKilledPerBlessing = (Mathf.Max(a.highestZombiesKilledPerBlessing, b.highestZombiesKilledPerBlessing));
		re.totalHadesBlessingUsed = a.totalHadesBlessingUsed + b.totalHadesBlessingUsed;
		re.totalBlessingsUsed = a.totalBlessingsUsed + b.totalBlessingsUsed;
		re.totalRevive = a.totalRevive + b.totalRevive;
		re.totalDeath = a.totalDeath + b.totalDeath;
		return re;
	}
}
