/*
 * Runs one play session as a per-frame state machine: Update dispatches on state to virtual hooks,
 * and in Dead it counts reviveTime down and calls Lose when it runs out. StartGame prepares the
 * player, wires followers, resets records and blessings, and switches to Run. The player's death
 * event leads to OnPlayerDeath, which removes control and recording, slows time, and after 2.5
 * seconds opens the revive menu and enters Dead. The revive options return to the in-game menu and
 * raise reviveTime, and Revive rebuilds the player without a reset. EndGame pays out stage
 * rewards, saves scores, shows the result dialog and, on a win, submits event quest progress one
 * quest at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public abstract class BasicGame : GameController, RevivableGame
{
	/// <summary>
	/// Seconds after StartGame before each follower that tracks the Y axis stops doing so and has
	/// its offset zeroed.
	/// </summary>
	public float followDelay;

    /// <summary>
    /// Compared against UnityEngine.Random.value, which lies between 0 and 1, when the revive menu
    /// opens; for example 0.3 offers a free revive on about 30% of deaths, and only when an ad
    /// video is available and the revive tutorial pref is nonzero.
    /// </summary>
    public float freeReviveChance;

    /// <summary>
    /// Seconds the Dead state waits for a revive choice before OnDead calls Lose; UseFreeRevive and
    /// UseHadesRevive refill the timer to this value.
    /// </summary>
    public float reviveDuration;

    /// <summary>
    /// Delay between FinalWave showing the warning and running both its callback and the
    /// onFinalWave handlers.
    /// </summary>
    public float warningDuration;

    public GameObject warning;

	public AudioClip warningSound;
	
    public GameObject winDialog;

    public GameObject loseDialog;

	public AudioClip winJingle;

	public AudioClip loseJingle;

    /// <summary>
    /// Revives in the current run: zeroed in Init and StartGame, incremented by Revive, and passed
    /// to UseHades.
    /// </summary>
    public SecureInt reviveCounter
    {
        get; private set;
    }

    /// <summary>
    /// Countdown read by OnDead, which subtracts the scaled Time.deltaTime, so the countdown stands
    /// still while timeScale is 0 during an ad.
    /// </summary>
    public float reviveTime
    {
        get; private set;
    }

    public float reviveMaxTime
    {
        get { return reviveDuration; }
    }

    /// <summary>
    /// Rolled once per death, when the revive menu opens after the death delay.
    /// </summary>
    public bool freeReviveAvailable
    {
        get; private set;
    }

    // Indicating if it is the final wave and cannot move forward anymore.
    protected bool isFinalWave = false;

    /// <summary>
    /// Assigned in Init; EndGame reads event quests and promotions from it.
    /// </summary>
    protected IBackendService backendService;

    /// <summary>
    /// FIFO of collect quests built by GetValidEvents on a win; SubmitEventResult peeks the head
    /// and ShowEventResult dequeues it, so each quest card shown moves on to the next quest.
    /// </summary>
    private Queue<EventQuest> validEvents;
	private event Action finalWaveHandlers;

	/// <summary>
	/// Subscription is locked on this instance; the handlers run warningDuration seconds after
	/// every FinalWave call.
	/// </summary>
	public event Action onFinalWave
	{
		add{
			lock(this){
				finalWaveHandlers += value;
			}
		}
		remove{
			lock(this){
				finalWaveHandlers -= value;
			}
		}
	}


    void Update()
    {
        switch (state)
        {
            case GameState.Run:
                OnRun();
                break;
            case GameState.Pause:
                // Pause reasserts a timeScale of 0 on every frame, so any other timeScale set
                // while paused lasts only until the next Update.
                Time.timeScale = 0f;
                OnPause();
                break;
            case GameState.Dead:
                OnDead();
                break;
            case GameState.GameOver:
                OnGameOver();
                break;
        }
    }

    protected virtual void OnRun()
    {

    }

    protected virtual void OnPause()
    {

    }

    /// <summary>
    /// With reviveDuration 5 at 60 fps, this takes about 300 frames before Lose is reached.
    /// </summary>
    protected virtual void OnDead()
    {
        if (reviveTime > 0f)
            reviveTime -= Time.deltaTime;
        else
            Lose();
    }

    protected virtual void OnGameOver()
    {

    }

    protected override void Init()
    {
        // Starting in GameOver means Update only runs OnGameOver until StartGame sets Run.
        state = GameState.GameOver;
        reviveCounter = 0;
        backendService = ApplicationController.Instance.GetBackendService();
    }

    /// <summary>
    /// With resetAll, the existing player object is kept only if it is the same character;
    /// otherwise it is recycled and the required character is spawned and upgraded. Without
    /// resetAll it only looks up the current player. In both cases it subscribes OnPlayerDeath,
    /// applies the skin, revives Revivable children, reinstalls control and the recorder, and plays
    /// the spawn effect at the player's x.
    /// </summary>
    protected override PlayerBehavior PreparePlayer(bool resetAll)
    {
        Stage stage = StageManager.playedStage;
        // Find the player character to use.
        PlayerBehavior pb = null;
        // A negative reqChar means the stage forces no character, so the player's selection is
        // used; otherwise the stage's character is paired with skin id reqChar*10, so reqChar 3
        // uses skin 30.
        PlayerCharacter characterToUse = stage.reqChar < 0 ? CharacterManager.selectedCharacter : CharacterManager.GetCharacter(stage.reqChar);
        PlayerSkin skinToUse = stage.reqChar < 0 ? CharacterManager.selectedSkin : CharacterManager.GetSkin(stage.reqChar * 10);

        if (resetAll)
        {
            if (player)
            {
                pb = player.GetComponent<PlayerBehavior>();
                // If change to another character, recreate.
                if (pb.pcData.id != characterToUse.id)
                {
                    player.Recycle();
                    player = null;
                }
            }
            
            if (!player)
            {
                player = characterToUse.Spawn();
                pb = player.GetComponent<PlayerBehavior>();
            }
            
            // If character is purchased, save the used info.
            if (characterToUse.boughtStatus == true)
            {
                PlayerDataManager.Instance.SaveUsedCharacter(characterToUse.id, skinToUse.id);
            }
            
            // It means we are going to use the latest developed version of selected character
            if (stage.reqLevel < 0)
            {
                pb.UpdateUpgrade();
            }
            else
            {
                pb.SetUpgrade(stage.reqLevel);
            }
        }
        else // Not to reset, just reference the current player entity.
        {
            pb = player.GetComponent<PlayerBehavior>();
        }

        // OnPlayerDeath and EndGame both remove this subscription, so Revive's
        // PreparePlayer(false) subscribes again without stacking handlers.
        pb.OnPlayerDeath += OnPlayerDeath;
        // Use the current skin, and update the current display.
        pb.SetSkin(skinToUse);

        if (resetAll)
        {
            pb.powerSkill.Reset();
        }

        // Revive all revivable.
        Revivable rev;
        // GetComponentsInChildren includes the root object, so Revivable components on the player
        // itself are revived too.
        Component[] revivables = player.GetComponentsInChildren(typeof(Revivable));

        for (int i = 0; i < revivables.Length; ++i)
        {
            rev = (Revivable)revivables[i];
            rev.Revive();
        }

        RecordMonitor.Instance.forcedMultiplier = CharacterManager.GetMultiplier(pb.pcData);

        InstallControl();

        InstallRecorder();

        spawnSound.PlayOneShot();

        // The effect keeps the prefab's y, z and rotation and takes only the player's x.
        GameObject spawnFx = spawnEffect.Spawn(spawnEffect.transform.position, spawnEffect.transform.rotation);
        Vector3 pos = spawnFx.transform.position;
        pos.x = pb.GetPosition().x;
        spawnFx.transform.position = pos;

        return pb;
    }

	protected override void OnPlayerDeath ()
	{
        var pb = player.GetComponent<PlayerBehavior>();
        // Unsubscribing here pairs with the subscription in PreparePlayer, so a later revive adds
        // exactly one handler.
        pb.OnPlayerDeath -= OnPlayerDeath;

        // Remove control push delegates.
        UninstallControl();

        // Remove record push handlers.
        UninstallRecorder();

        ComboManager.Instance.ClearCombo();

        BasicZombieSpawner.Instance.StopSpawn();

        Audio2D.Instance.PauseBGM();

        // Launches the body upward at 40 with a random horizontal speed between -40 and 40.
        pb.motion.Throw(new Vector2(UnityEngine.Random.Range(-40f, 40f), 40f));

        Time.timeScale = 0.5f;

        var menuState = new MenuState
        {
            menuGroup = ResourceManager.Load<MenuGroup>(ApplicationController.Instance.mainMenuGroup),
            menuName = "BeforeEnd",
            sceneName = Application.loadedLevelName,
            appState = ApplicationController.AppState.InGame
        };

        UIController.Instance.GoTo(menuState);

        CoroutineHelper.DoAfter(this, 2.5f, delegate()
        {
            Time.timeScale = 1f;

            menuState = new MenuState
            {
                menuGroup = ResourceManager.Load<MenuGroup>(ApplicationController.Instance.mainMenuGroup),
                menuName = "ReviveMenu",
                sceneName = Application.loadedLevelName,
                appState = ApplicationController.AppState.InGame
            };

            UIController.Instance.GoTo(menuState);
            reviveTime = reviveDuration;

            // While the revive_tutorial pref is still 0, no free revive is offered.
            if (SecurePrefs.GetInt("revive_tutorial", 0) == 0)
                freeReviveAvailable = false;
            else
                freeReviveAvailable = Ads.HasVideo() && UnityEngine.Random.value < freeReviveChance;
            // Dead is entered only inside the delayed call, so the countdown in OnDead starts once
            // the revive menu is showing.
            state = GameState.Dead;

            MissionManager.Instance.Save();
        });

        // Record
		Analytics.RecordKilledEvent(StageManager.playedStage, pb.pcData, ((Zombie)pb.target.lastDmgSource).skin, RelicManager.GetEquipped(pb.pcData), Buff.GetUniqueBuffCount(player));
		
        InvokeOnGamePause();
	}

    public void BackToGame()
    {
        var menuState = new MenuState
        {
            menuGroup = ResourceManager.Load<MenuGroup>(ApplicationController.Instance.mainMenuGroup),
            menuName = "InGameMenu",
            sceneName = Application.loadedLevelName,
            appState = ApplicationController.AppState.InGame
        };
        
        UIController.Instance.GoTo(menuState);
    }

	// Revive after random, Hades, or after pay.
	public virtual void Revive()
	{
        // The Dead check makes calls outside the revive window do nothing. PreparePlayer(false)
        // keeps the current upgrades and power skill, and OnRevive lets subclasses restart their
        // spawning.
        if (state == GameState.Dead)
        {
            state = GameState.Run;
            reviveCounter++;

            Audio2D.Instance.PlayBGM();

            PreparePlayer(false);

            OnRevive();

            RecordMonitor.Instance.StartRecord();
            RecordMonitor.RecordRevive();

            InvokeOnGameResume();
        }
	}
	
	protected virtual void OnRevive()
	{
        BasicZombieSpawner.Instance.StartSpawn();
	}

    /// <summary>
    /// Passed to ShowIncentivizedAds. FreeHades decides whether the revive is granted, and in
    /// either case timeScale is restored from the 0 set in UseFreeRevive.
    /// </summary>
    private void ConfirmReviveByAds()
    {
        Analytics.RecordVideoAds("ads_source_revive");

        if (BlessingManager.Instance.FreeHades())
        {
            BackToGame();

            // A 100-second countdown keeps OnDead from calling Lose while the game sits in Dead
            // after returning to the in-game menu.
            reviveTime = 100f;
        }

        UIController.Instance.HideLoadingSimple();

        Time.timeScale = 1f;
    }

    /// <summary>
    /// The other callback given to the ad; it tells the player the ad was closed and restores time
    /// without reviving.
    /// </summary>
    private void CloseAds()
    {
        UIController.Instance.ShowMessage(string.Empty, Localization.Get("dialog.message.AdsClosed"));

        UIController.Instance.HideLoadingSimple();

        Time.timeScale = 1f;
    }

    public void UseFreeRevive()
	{
        if (freeReviveAvailable)
        {
            // Freezing time stops the revive countdown while the ad plays, and refilling the timer
            // gives the full window again if the ad is closed.
            Time.timeScale = 0f;

            reviveTime = reviveDuration;
            
            UIController.Instance.ShowLoadingSimple();
            Ads.ShowIncentivizedAds(null, CloseAds, ConfirmReviveByAds, true);
        }
	}

	public void UseHadesRevive()
	{
        // The timer is refilled before UseHades runs, so a refused blessing still leaves the full
        // revive window.
        reviveTime = reviveDuration;

        if (BlessingManager.Instance.UseHades(reviveCounter))
        {
            BackToGame();

            reviveTime = 100f;
        }
	}

    public void ForceRevive()
    {
        BackToGame();

        reviveTime = 100f;
    }
	
	public override void StartGame()
	{
        isWin = false;
        isPausable = true;
		isFinalWave = false;

        // Every control flag starts enabled for a new run.
        lastPCState = new PlayerControl.PCState
        {
            isEnabled = true,
            activeAttack = true,
            activeMove = true,
            activeJump = true,
            activeSkill = true,
            activeZeus = true,
            activePoseidon = true
        };

		PlayerBehavior pb = PreparePlayer(true);

        GameObject[] followers = GameObject.FindGameObjectsWithTag("FollowPlayer");
		foreach (GameObject fol in followers)
		{
			Follow follow = fol.GetComponent<Follow>();
			
			follow.target = player;
			
			// Followers that track Y do so only for followDelay seconds, then move on the X axis
			// alone with no offset.
			if (follow.yAxis)
			{
				CoroutineHelper.DoAfter(this, followDelay, () => {
					follow.yAxis = false;
					follow.offset = Vector2.zero;
				});
			}
		}

        // Make all zombies asleep and start over.
        Zombie.SleepAll();

        // Run is set before OnStartGame, so subclass start hooks run with the game already in Run.
        state = GameState.Run;

        OnStartGame();

		
        ComboManager.Instance.ClearCombo();

        // The record is reset for this character's id before recording starts.
        RecordMonitor.Instance.ResetRecord(pb.pcData.id);

        RecordMonitor.Instance.StartRecord();

		BlessingManager.Instance.Reset();
		
        reviveCounter = 0;

        StageDisplayManager.Instance.ShowLevelName(null);

        Audio2D.Instance.PlayBGM(1);

        Analytics.RecordStageStart(StageManager.playedStage);

        InvokeOnGameStart();
	}

    protected virtual void OnStartGame()
    {
        BasicZombieSpawner.Instance.Reset();

        BasicZombieSpawner.Instance.StartSpawn();
    }

	public virtual void FinalWave(Action callback)
	{
		if (warning) UIController.Instance.Show(warning);

		if (warningSound) warningSound.PlayOneShot();

		// Only once.
		isFinalWave = true;

		// Both the callback and the subscribed handlers run after warningDuration, not at once;
		// the warning and sound are skipped when unassigned.
		if (callback != null)
			CoroutineHelper.DoAfter(this, warningDuration, callback);

		if (finalWaveHandlers != null)
			CoroutineHelper.DoAfter(this, warningDuration, finalWaveHandlers);
	}

    public virtual void Win()
    {
        isWin = true;
        HideCommonControl();
        
        Audio2D.Instance.PauseBGM();
        
        // The win plays out at half speed behind the BeforeEnd menu, and time is restored to
        // normal before the application ends the game.
        Time.timeScale = 0.5f;
        
        PlayerBehavior pb = player.GetComponent<PlayerBehavior>();
        pb.stat.AddModifier(new StatModifier{ amount = 1f, stat = StatModifier.Stat.Resistance, func = StatModifier.Func.Rep, priority = 20 });

        var menuState = new MenuState
        {
            menuGroup = ResourceManager.Load<MenuGroup>(ApplicationController.Instance.mainMenuGroup),
            menuName = "BeforeEnd",
            sceneName = Application.loadedLevelName,
            appState = ApplicationController.AppState.InGame
        };
        
        UIController.Instance.GoTo(menuState);

        CoroutineHelper.DoAfter(this, 2.5f, () =>
        {
            Time.timeScale = 1f;
            ApplicationController.Instance.EndGame();
        });
    }

    public virtual void Lose()
    {
        isWin = false;
        ApplicationController.Instance.EndGame();
    }

    /// <summary>
    /// Keeps only valid CollectQuest quests whose target item has an entry in this run's
    /// collectedItems.
    /// </summary>
    private void GetValidEvents()
    {
        validEvents = new Queue<EventQuest>();

        foreach (var item in backendService.GetEventQuests())
        {
            if (item.isValid && item.type == EventQuest.QuestType.CollectQuest
                && RecordMonitor.record.collectedItems.ContainsKey(item.targetId))
            {
                validEvents.Enqueue(item);
            }
        }
    }

    /// <summary>
    /// First target of the multicast save callback; it logs each reward index before
    /// ShowEventResult hands the rewards out.
    /// </summary>
    void RecordEventResult(int oldValue, int newValue, int[] rewards)
    {
        foreach (int index in rewards)
        {
            Analytics.RecordEventRewardGain(index);
        }
    }

    /// <summary>
    /// Dequeues the quest that SubmitEventResult peeked, animates its progress from the old to the
    /// new value, and gives each reward index. Store ids containing "relic_" go to RelicManager;
    /// the rest go through Store.Give, and the unlock handlers are attached only for that call so
    /// any character or skin it unlocks is logged with the event source. Destroying the card calls
    /// SubmitEventResult for the next quest.
    /// </summary>
    void ShowEventResult(int oldValue, int newValue, int[] rewards)
    {
        EventQuest quest = validEvents.Dequeue();
        GameObject card = UIController.Instance.ShowQuestCard(quest);
        QuestCard qCard = card.GetComponent<QuestCard>();
        qCard.AnimateProgress(oldValue, newValue);
        
        // Give the rewards.
        foreach (int index in rewards)
        {
            SecureString id = quest.rewards[index];
            
            if (id.ToString().Contains("relic_"))
            {
                RelicManager.Add(RelicManager.GetRelicByStoreId(id), quest.amounts[index]);
            }
            else
            {
                SoomlaService iapService = (SoomlaService)Fentaza.Framework.FentazaSDK.Instance.iapService;
                iapService.onCharacterUnlocked += RecordCharacterUnlock;
                iapService.onSkinUnlocked += RecordSkinUnlock;
                
                Store.Give(id, quest.amounts[index]);
                
                iapService.onCharacterUnlocked -= RecordCharacterUnlock;
                iapService.onSkinUnlocked -= RecordSkinUnlock;
            }
        }

        var on = card.AddComponent<ObjectNotifier>();
        on.onDestroyDelegate = SubmitEventResult;
    }

    /// <summary>
    /// Forms a loop with ShowEventResult: save the head quest, show its card, then continue when
    /// the card is destroyed, stopping once the queue is empty.
    /// </summary>
    void SubmitEventResult()
    {
        if (validEvents.Count > 0)
        {
            EventQuest quest = validEvents.Peek();
            var submitCallback = new Action<int, int, int[]>(RecordEventResult);
            submitCallback += ShowEventResult;
            backendService.SaveEventProgress(quest.id, (int)RecordMonitor.record.collectedItems[quest.targetId], submitCallback);
        }
    }

    void RecordCharacterUnlock(string storeId)
    {
        PlayerCharacter character = CharacterManager.GetCharacterByStoreId(storeId);
        
        Analytics.RecordCharacterUnlock(StageManager.latestStage, character, null, "character_source_event");
    }

    void RecordSkinUnlock(string storeId)
    {
        PlayerSkin skin = CharacterManager.GetSkinByStoreId(storeId);
        
        Analytics.RecordCharacterUnlock(StageManager.latestStage, null, skin, "character_source_event");
    }

	public override void EndGame()
	{
        // Player stats record.
		ComboManager.Instance.ClearCombo();
		
        RecordMonitor.Instance.StopRecord();

        // Buffs are purged before the player is excluded and the handlers are removed.
        Buff.Purge(player);

        PlayerBehavior pb = player.GetComponent<PlayerBehavior>();
        pb.Exclude();
        
		if (state != GameState.Dead)
		{
            Time.timeScale = 1f;
		}
		
        pb.OnPlayerDeath -= OnPlayerDeath;

        // Remove control push delegates.
        UninstallControl();
        
        // Remove record push handlers.
        UninstallRecorder();
        
		BasicZombieSpawner.Instance.StopSpawn();

        OnEndGame();
		
        state = GameState.GameOver;

        MissionManager.Instance.Save();
        Zombie.SleepAll();

        PickUp[] pickUps = FindObjectsOfType<PickUp>();
        for (int i = 0; i < pickUps.Length; ++i)
        {
            PickUp p = pickUps[i];
            p.gameObject.Recycle();
        }

        MissionManager.Instance.Publish("PlayGame");

		// End game, we calculate the record here.
		Stage currentStage = StageManager.playedStage;
		
        // Computed before UnlockNext, so it is true when the played stage was the newest one
        // unlocked.
        bool firstTime = (currentStage.id == StageManager.latestStage.id);

        PlayerCharacter character = pb.pcData;
        RelicInventorySlot relicSlot = RelicManager.GetEquipped(character);

		if (currentStage != null && isWin)
		{
			// The last matching promotion of each type wins, and a targetId below 0 applies to
			// every stage; for example stage exp 120 with a 1.5 promotion adds 180, truncated to
			// int.
			float expGain = 1f, coinGain = 1f;

			foreach (Promotion promo in backendService.GetPromotions())
			{
				if (promo.isValid && (promo.targetId < 0 || promo.targetId == currentStage.id))
				{
                    switch (promo.type){
                        case Promotion.PromoType.BonusExp: expGain = (float)promo.value; break;
                        case Promotion.PromoType.BonusCoin: coinGain = (float)promo.value; break;
                    }
				}
			}

			RecordMonitor.AddExp((int)(currentStage.exp * expGain));
			RecordMonitor.AddCoin((int)(currentStage.coin * coinGain));

			StageManager.UnlockNext(currentStage);
		}

		// For a character that has not been bought, the exp gained this run is taken back by
		// adding its negative.
		if (!character.boughtStatus)
		{
			RecordMonitor.AddExp(-RecordMonitor.expGained);
		}

        InvokeOnGameEnd();

        var menuState = new MenuState
        {
            menuGroup = ResourceManager.Load<MenuGroup>(ApplicationController.Instance.mainMenuGroup),
            menuName = string.Empty,
            sceneName = Application.loadedLevelName,
            appState = ApplicationController.AppState.InGame
        };
        
        UIController.Instance.GoTo(menuState);
        UIController.Instance.ClearStates();
        
        // A missing relic slot is reported with a star value of 1.
        Analytics.RecordStageFinish(currentStage, isWin, firstTime, (int)RecordMonitor.record.playTime, character, RelicManager.GetRelic(relicSlot), relicSlot == null ? 1 : relicSlot.star);

        if (isWin)
		{
            GetValidEvents();

            int eventItemGained = 0;

            if (validEvents.Count > 0)
            {
                EventQuest quest = validEvents.Peek();
                // The first valid quest's collected count is logged as the event items gained.
                eventItemGained = (int)RecordMonitor.record.collectedItems[quest.targetId];
            }

            CoroutineHelper.DoAfter(this, 1f, () => { 
                Analytics.RecordStageFinishPost(currentStage, eventItemGained, RecordMonitor.coinCollected, RecordMonitor.gemCollected, RecordMonitor.normalCollected, RecordMonitor.pandoraCollected);
            });

			int highScore = PlayerDataManager.Instance.GetStageScore(currentStage.id);
			
			// The stored high score only ever rises.
			PlayerDataManager.Instance.SetStageScore(currentStage.id, Mathf.Max(highScore, RecordMonitor.score));
			
			if (winJingle) winJingle.PlayOneShot();
			GameObject gameOverDialog = UIController.Instance.Show(winDialog);
			gameOverDialog.GetComponent<GameOverDialog>().ShowResult(SubmitEventResult);
		}
		else
		{
            CoroutineHelper.DoAfter(this, 1f, () => {
                Analytics.RecordStageFinishPost(currentStage, 0, RecordMonitor.coinCollected, 0, 0, 0);
            });

            // On a loss the score is zeroed and collected items are dropped, so neither counts
            // toward scores or event quests.
            RecordMonitor.AddScore(-RecordMonitor.score);
			RecordMonitor.record.collectedItems.Clear();
			
			if (loseJingle) loseJingle.PlayOneShot();
			GameObject gameOverDialog = UIController.Instance.Show(loseDialog);
			
			gameOverDialog.GetComponent<GameOverDialog>().ShowResult(null);
		}
	}

    protected virtual void OnEndGame()
    {
    }
}
