/*
 * Fills a statistics screen with one label/value row per recorded stat, reading the player's total
 * and last records. Each time the object is enabled it sets the panel title and rebuilds the rows
 * in a fixed order. SetText reuses row objects by position, spawning new ones only when the list
 * runs short, so repeated openings draw the same rows again. The integer overload formats with
 * group separators before going through the string overload.
 */
using UnityEngine;
using System.Collections.Generic;

public class RecordDialog : MonoBehaviour {
	public UIGrid grid;
	public GameObject template;
	/// <summary>
	/// Row objects in display order; the entry at position n is reused as the n-th row on every
	/// rebuild.
	/// </summary>
	List<GameObject> textList;
	/// <summary>
	/// Index of the next row to fill; ProcessRecord resets it to 0 and each SetText call advances
	/// it by one.
	/// </summary>
	int idx;
	
	void Awake () {
		textList = new List<GameObject>();
	}
	
	void OnEnable () {
		TopPanel.title = Localization.Get("general.title.Statistic");
		ProcessRecord();
	}
	
	void SetText (string label, string value) {
		// Reuses the row at the current index if one exists, and otherwise falls through to spawn
		// a new one.
		GameObject go = (textList.Count <= idx)? null : textList[idx];
		
		if (go == null) {
			go = template.Spawn(grid.transform.position);
			go.transform.parent = grid.transform;
			go.transform.localScale = new Vector3(1, 1, 1);
			// Zero-padded so name order matches row order, e.g. index 7 becomes "007".
			go.name = idx.ToString("000");
			NGUITools.SetActive(go, true);
			textList.Add(go);
		}
		
		// The separator line is shown only on even rows (0, 2, 4, and so on), which gives every
		// other row a stripe.
		NGUITools.SetActive(go.transform.Find("Line").gameObject, (idx % 2 == 0));
		// Only the label is a localization key; the value is shown exactly as passed in.
		go.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get(label);
		go.transform.Find("Value").GetComponent<UILabel>().text = value;
		idx++;
	}
	
	void SetText (string label, int value) {
		// The "#,0" format adds group separators with no decimals, e.g. 12345 becomes "12,345".
		SetText(label, value.ToString("#,0"));
	}
	
	void ProcessRecord () {
		// Restarting at 0 makes this rebuild overwrite the rows spawned by earlier openings
		// instead of appending after them.
		idx = 0;
		
		RecordData totalRecord = PlayerDataManager.Instance.totalRecord;
		RecordData lastRecord = PlayerDataManager.Instance.lastRecord;
		
		
		// Play time is taken as whole seconds, so 3725.9 becomes 3725 and is shown as "01:02:05".
		SetText("record.time.play", new System.TimeSpan(0,0,(int)totalRecord.playTime).ToString());
		SetText("record.game.total", totalRecord.totalGamesPlayed);
		SetText("record.character.favorite", CharacterManager.GetCharacter(totalRecord.charId).name);
		SetText("record.score.max", (int) totalRecord.score);
		SetText("record.score.last", (int) lastRecord.score);
		SetText("record.combo.max", totalRecord.highestCombo);
		SetText("record.coin.collected", (int)totalRecord.coinCollected);
		SetText("record.coin.spent", (int)totalRecord.coinSpent);
		SetText("record.fever.total", totalRecord.totalFever);
		
		SetText("record.kill.total", totalRecord.totalZombiesKilled);
		SetText("record.spawn.total", totalRecord.totalZombiesSpawned);
		SetText("record.death.total", totalRecord.totalDeath);
		SetText("record.revive.total", totalRecord.totalRevive);
		SetText("record.skill.use.total", totalRecord.totalSkillUsed);
		SetText("record.blessing.zeus", totalRecord.totalZeusBlessingUsed);
		SetText("record.blessing.poseidon", totalRecord.totalPoseidonBlessingUsed);
		SetText("record.blessing.hades", totalRecord.totalHadesBlessingUsed);
		SetText("record.blessing.total", totalRecord.totalBlessingsUsed);
		
		SetText("record.jump.total", totalRecord.totalJump);
		SetText("record.bounce.total", totalRecord.totalBounce);
		SetText("record.bounce.zombie.total", totalRecord.totalZombieBounced);
		SetText("record.bounce.combo.max", totalRecord.highestZombieBouncedCombo);
		
		// "#,0.#" keeps at most one decimal, so 1234.56 becomes "1,234.6 m" and 50 becomes "50 m".
		SetText("record.travel.ground", totalRecord.totalDistanceTravelledOnGround.ToString("#,0.#") + " m");
		SetText("record.travel.air", totalRecord.totalDistanceTravelledOnAir.ToString("#,0.#") + " m");
		SetText("record.travel.total", totalRecord.totalDistanceTravelled.ToString("#,0.#") + " m");
		
		// Lays out the grid only after every row has been filled.
		grid.Reposition();
	}
}
