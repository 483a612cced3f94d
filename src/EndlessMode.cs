/*
 * Runs an endless sequence of stages, moving to a new stage each time FeverManager reports a fall
 * and storing the highest stage reached under "maxEndlessStage". Each stage id picks the boss id
 * and crystal value handed to the BossZombieSpawner, whose kill ratio and counts supply the
 * completion figures.
 */
using UnityEngine;

public class EndlessMode : BasicGame {
	public int levelCounter{get; private set;}
	public int[] crystalValues;
	public int[] bossIDs;
	
	#region implemented abstract members of BasicGame
	public override float completionRatio {
		get {
			return ((BossZombieSpawner) BasicZombieSpawner.Instance).killRatio;
		}
	}

    public override string completionString {
        get {
            BossZombieSpawner spawner = ((BossZombieSpawner)BasicZombieSpawner.Instance);
            // For example, 12 kills against a crystal value of 30 reads "12/30 souls".
            return spawner.zombieKilledCount + "/" + spawner.bossCrystalValue + " souls";
        }
    }
	#endregion
	
	private void Start () {
		levelCounter = 0;
		UpdateStage(0, false);
		UpdateBosses();
	}
	
	private void OnFly(float time) {
		StageDisplayManager.Instance.Hide(time);
	}

	private void OnFall(float time) {
		SecureInt max = SecurePrefs.GetInt("maxEndlessStage", 0);
		// The counter is saved before it increments: with levelCounter 3 and a best of 2, 3 is
		// stored and the counter becomes 4 before the next stage is chosen.
		SecurePrefs.SetInt("maxEndlessStage", Mathf.Max(levelCounter++, max));
		UpdateStage(time, true);
		UpdateBosses();
	}	

	private void UpdateStage(float time, bool showLevelName) {
		SecureInt max = SecurePrefs.GetInt("maxEndlessStage", 0);
		// New stages come in order until the counter passes the saved best; after that, or past
		// the last stage, a random stage from 0 to the best (at most the last) is picked.
		if (levelCounter > max && levelCounter < StageDisplayManager.Instance.stages.Length) {
			StageDisplayManager.Instance.Show(time, levelCounter, showLevelName);
		} else {
			int stage = Random.Range(0, Mathf.Min(((int)max)+1, StageDisplayManager.Instance.stages.Length));
			StageDisplayManager.Instance.Show(time, stage, showLevelName);
		}
	}
	
	private void UpdateBosses() {
		// crystalValues and bossIDs are indexed by stage id, so both need an entry for every
		// stage.
		int id = StageDisplayManager.Instance.currentStageId;
		((BossZombieSpawner) BasicZombieSpawner.Instance).bossCrystalValue = crystalValues[id];
		((BossZombieSpawner) BasicZombieSpawner.Instance).bossID = bossIDs[id];
	}

	protected override void OnStartGame ()
	{
		BasicZombieSpawner.Instance.Reset();
		BasicZombieSpawner.Instance.StartSpawn();
		// OnFly hides the stage display and OnFall advances the stage; both are removed again in
		// OnEndGame.
		FeverManager.Instance.onFly += OnFly;
		FeverManager.Instance.onFall += OnFall;
	}
	
	protected override void OnEndGame ()
	{
		FeverManager.Instance.onFly -= OnFly;
		FeverManager.Instance.onFall -= OnFall;
	}
}
