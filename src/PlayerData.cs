using UnityEngine;
using System;
using Facebook.MiniJSON;
using System.Collections.Generic;

[Serializable]
public class PlayerData {
	public RecordData lastRecord;			// Last/current session record data
	public RecordData totalRecord;			// Global record data
	public int selectedChar;				// Current equipped character
	public int selectedSkin;				// Current equipped skin
	public int lastOwnedChar;				// Purchase history for tracking discount
	public int lastOwnedSkin;				// Purchase history for tracking discount
	/// <summary>
	/// Maps keyed by character id hold no entry until that character is first used.
	/// </summary>
	public Dictionary<int, int> equippedRelic;		// Keep track of equipped relic for each character
	public Dictionary<int, int> usageCounter;		// Keep track of using count for each character
	public Dictionary<int, int> charLevel;			// Keep track of each character level
	public Dictionary<int, int> charXp;				// Keep track of each character Exp
	public Dictionary<int, int[]> upgradeData;		// Keep track of character upgrade type
	public Dictionary<int, int> charStamina;		// Keep track of each character Stamina
	/// <summary>
	/// Per-character time of the last stamina refill, stored as a double.
	/// </summary>
	public Dictionary<int, double> lastAdded;		// Keep track of each character last added stamina
	/// <summary>
	/// 0 means no free roll has been recorded.
	/// </summary>
	public long blessingLastRoll;					// Blessing Wheel: Free roll timer
	public Dictionary<int, bool> unlockedZombie;	// Stage zombie: unlocked character
	public Dictionary<int, bool> unlockedStage;		// Current unlocked stage
	public Dictionary<int, int> stageScore;			// Stage score records

	public PlayerData(){
		lastRecord = new RecordData ();
		totalRecord = new RecordData ();
		selectedChar = 0;
		selectedSkin = 0;
		lastOwnedChar = 0;
		lastOwnedSkin = 0;
		equippedRelic = new Dictionary<int, int> ();
		usageCounter = new Dictionary<int, int> ();
		charLevel = new Dictionary<int, int> ();
		charXp = new Dictionary<int, int> ();
		upgradeData = new Dictionary<int, int[]> ();
		charStamina = new Dictionary<int, int> ();
		lastAdded = new Dictionary<int, double> ();
		blessingLastRoll = 0;
		unlockedZombie = new Dictionary<int, bool> ();
		unlockedStage = new Dictionary<int, bool> ();
		stageScore = new Dictionary<int, int> ();
	}
}
