/*
 * Runs a trial round with the character and skin taken from CharacterManager, using NormalMode's
 * wave flow but with its own player setup, pause, resume, death and end handling. StartGame calls
 * PreparePlayer(true), points every "FollowPlayer" object at the player, sets the state to Run and
 * raises the start event. OnPlayerDeath unhooks itself from the player, stops spawning and leaves
 * Lose to a delayed callback. Pause and resume switch between the pause menu and the in-game menu
 * while removing and reinstalling controls. EndGame tears the round down and returns to the
 * "Character" menu.
 */
using UnityEngine;

public class DummyGame : NormalMode{
	#region implemented abstract members of GameController
	protected override PlayerBehavior PreparePlayer (bool resetAll)
	{
        PlayerBehavior pc = null;
        PlayerCharacter pd = CharacterManager.trialCharacter;
        PlayerSkin ps = CharacterManager.trialSkin;

        if (resetAll)
        {
            // With resetAll, an existing player is kept only when its character id matches the
            // trial character; otherwise it is recycled and a fresh one is spawned from pd.
            if (player)
            {
                pc = player.GetComponent<PlayerBehavior>();
                if (pc.pcData.id != pd.id)
                {
                    player.Recycle();
                    player = null;
                }
            }
            if (!player)
            {
                player = pd.Spawn();
                pc = player.GetComponent<PlayerBehavior>();
            }

            // attach selected default skin to the player
            if (pd.boughtStatus)
            {
                // The character id and the trial skin id are saved as the used character only for
                // a bought character.
                PlayerDataManager.Instance.SaveUsedCharacter(pd.id, ps.id);
            }
            // The upgrade level is set on every reset, whether the player object was reused or
            // newly spawned.
            pc.SetUpgrade(20);

        }
        else
        {
            // Without resetAll the current player is taken as it is, so player must already exist
            // here.
            pc = player.GetComponent<PlayerBehavior>();

        }

        // The handler is added on every call, with or without resetAll; OnPlayerDeath and EndGame
        // each remove one subscription.
        pc.OnPlayerDeath += OnPlayerDeath;
        pc.SetSkin(ps);
        if (resetAll)
        {
            // The power skill is reset only on a full reset.
            pc.powerSkill.Reset();
        }
        Revivable r;
        // Every Revivable component on the player object is revived, not just the first one found.
        foreach (Component c in player.GetComponents(typeof(Revivable)))
        {
            r = (Revivable)c;
            r.Revive();
        }

        // Comes after the revive loop because InstallControl does nothing while the player's
        // target is dead.
        InstallControl();

        // disable skill button
        VButtonControlGUI controlGUI = UIController.Instance.GetComponentInChildren<VButtonControlGUI>();
        // The Zeus and Poseidon buttons under the control GUI's "Common" child are hidden again
        // after every install of controls.
        Transform commonDP = controlGUI.transform.Find("Common");
        commonDP.Find("ZeusBtn").gameObject.SetActive(false);
        commonDP.Find("PoseidonBtn").gameObject.SetActive(false);
        spawnSound.PlayOneShot();
        // The effect is spawned at its template's position and then moved only on x to line up
        // with the player, so it keeps its own height and depth.
        GameObject spawnFx = spawnEffect.Spawn(spawnEffect.transform.position, spawnEffect.transform.rotation);
        Vector3 p = spawnFx.transform.position;
        p.x = player.transform.position.x;
        spawnFx.transform.position = p;
        return pc;
	}
	
    protected override void OnPlayerDeath() {
        PlayerBehavior pc = player.GetComponent<PlayerBehavior>();
        // Unsubscribing first keeps a later death event from running this teardown again until
        // PreparePlayer subscribes anew.
        pc.OnPlayerDeath -= OnPlayerDeath;

        UninstallControl();
        UninstallRecorder();

		BasicZombieSpawner.Instance.StopSpawn();
		Audio2D.Instance.PauseBGM();

        // The body is thrown upward with a random horizontal push between -40 and 40 while time
        // runs at half speed.
        pc.motion.Throw(new Vector2(Random.Range(-40f, 40f), 40f));
        Time.timeScale = 0.5f;
        MenuState after = new MenuState() {
            menuGroup = ResourceManager.Load<MenuGroup>(ApplicationController.Instance.mainMenuGroup),
            menuName = "BeforeEnd",
            sceneName = Application.loadedLevelName,
            appState = ApplicationController.AppState.InGame
        };

        UIController.Instance.GoTo(after);
        // The BeforeEnd menu is shown first; after the 2.5 delay normal time is restored and Lose
        // runs.
        CoroutineHelper.DoAfter(this, 2.5f, () => {
            Time.timeScale = 1f;
            Lose();
        });

        // Raises the pause event here; the end event is raised only in EndGame.
        InvokeOnGamePause();

    }
	
	public override void StartGame ()
	{
        isWin = false;
		isFinalWave = false;

        PlayerBehavior pc = PreparePlayer(true);

        // Each follower gets the player as its target; those following on y drop that axis and
        // their offset after followDelay, ending the opening camera pop-up.
        GameObject[] followObjects = GameObject.FindGameObjectsWithTag("FollowPlayer");
        Follow follow;
        foreach (GameObject o in followObjects)
        {
            follow = o.GetComponent<Follow>();
            follow.target = player;
            if (follow.yAxis)
            {
                // A fresh local per iteration lets each delayed lambda reset its own Follow
                // instead of a loop variable shared across iterations.
                Follow current = follow;
                // pop up camera zoom
                CoroutineHelper.DoAfter(this, followDelay, () => {
                    current.yAxis = false;
                    current.offset = Vector2.zero;
                });
            }
        }

        // Zombies are put to sleep before the state switches to Run.
        Zombie.SleepAll();
        state = GameState.Run;
        OnStartGame();
        // always save record on the character first played
        RecordMonitor.Instance.ResetRecord(pc.pcData.id);
        StageDisplayManager.Instance.ShowLevelName(null);
        Audio2D.Instance.PlayBGM(1);
        InvokeOnGameStart();

    }
	
	public override void ResumeGame ()
	{
        if (state == GameState.Pause)
        {
            // Mirrors GameController.ResumeGame, but hides the Zeus and Poseidon buttons again
            // after reinstalling controls.
            InstallControl();

            // disable skill button
            VButtonControlGUI controlGUI = UIController.Instance.GetComponentInChildren<VButtonControlGUI>();
            Transform commonDP = controlGUI.transform.Find("Common");
            commonDP.Find("ZeusBtn").gameObject.SetActive(false);
            commonDP.Find("PoseidonBtn").gameObject.SetActive(false);

            MenuState after = new MenuState() {
                menuGroup = ResourceManager.Load<MenuGroup>(ApplicationController.Instance.mainMenuGroup),
                menuName = "InGameMenu",
                sceneName = Application.loadedLevelName,
                appState = ApplicationController.AppState.InGame
            };
            
            UIController.Instance.GoTo(after);
            Time.timeScale = 1f;
            state = GameState.Run;
            FPS.StartAverage();
            InvokeOnGameResume();
            
        }

    }
	
	public override void PauseGame ()
	{
        // Unlike GameController.PauseGame, this neither checks isPausable nor saves missions.
        if (state == GameState.Run)
        {
            state = GameState.Pause;
            Time.timeScale = 0f;
            UninstallControl();

            MenuState after = new MenuState() {
                menuGroup = ResourceManager.Load<MenuGroup>(ApplicationController.Instance.pauseMenuGroup),
                menuName = "PauseMenu",
                sceneName = Application.loadedLevelName,
                appState = ApplicationController.AppState.InGame
            };
            UIController.Instance.GoTo(after);
            FPS.StopAverage();
            InvokeOnGamePause();

        }

    }
	
	public override void EndGame ()
	{
        // When the state is Dead, the unsubscribe, control and recorder removal and spawner stop
        // are skipped.
        if (state != GameState.Dead)
        {
            Time.timeScale = 1f;
            PlayerBehavior pc = player.GetComponent<PlayerBehavior>();
            pc.OnPlayerDeath -= OnPlayerDeath;
            
            UninstallControl();
            UninstallRecorder();

            BasicZombieSpawner.Instance.StopSpawn();
        }

		OnEndGame ();
        state = GameState.GameOver;
        Zombie.SleepAll();

        // All pick-ups in the scene are recycled so none remain for the next round.
        foreach (PickUp o in FindObjectsOfType<PickUp>())
        {
            o.gameObject.Recycle();
        }

        PlayerBehavior playerBehavior = player.GetComponent<PlayerBehavior>();
        playerBehavior.Exclude();

        InvokeOnGameEnd();

        // The main menu group with an empty menuName is shown and the UI states cleared before
        // switching to the "Character" menu.
        MenuState after = new MenuState() {
            menuGroup = ResourceManager.Load<MenuGroup>(ApplicationController.Instance.mainMenuGroup),
            menuName = "",
            sceneName = Application.loadedLevelName,
            appState = ApplicationController.AppState.InGame
        };
        UIController.Instance.GoTo(after);
        UIController.Instance.ClearStates();

        // back to character selection page
        ApplicationController.Instance.GoToMenu("Character");

    }
	#endregion
}
