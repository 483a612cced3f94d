/*
 * Boots the app and then routes the player between the main menu, detail menus and gameplay. Start
 * connects the backend, OnConnected downloads the data file while feeding the loading bar,
 * OnDataFileReceived loads player data and starts a sync, and OnSyncComplete spawns the SDK; once
 * in-app purchase init completes, it records session analytics and shows either the intro or the
 * main menu. Navigation methods build MenuState objects for UIController.GoTo, and their callback
 * coroutines run once the target scene is ready; ChangeScene loads a scene when the name differs
 * and raises the scene-changed events. Pause and quit close the analytics session and schedule
 * local notifications, with session start and end sharing state through SecurePrefs keys.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class ApplicationController : MonoBehaviour {
	public int targetFrameRate = 30;
	
	public int fillrateThreshold;
	public int sysMemThreshold;
	
	/// <summary>
	/// Passed as the delay of the come-back notification that ScheduleNotification creates on pause
	/// or quit.
	/// </summary>
	public float reminderDelay;
	public string title;
	/// <summary>
	/// Wait used by _MainMenu before it spawns the title and decides whether to show news.
	/// </summary>
	public float titleDelay;
	
	public string language;
	public string mainMenuGroup;
	public string detailMenuGroup;
	public string pauseMenuGroup;
	public GameObject backendService;
	
	/// <summary>
	/// Boot loading screen; ChangeSceneCo recycles it and nulls it together with its bar and label
	/// on the first scene change, and later loads fall back to UIController's loading overlay.
	/// </summary>
	public GameObject initLoadingScreen;
	public UISlider initLoadingBar;
	public UILabel initLoadingLabel;
	public string connectingLabel;
	public string updatingLabel;
	public string syncLabel;
	public string loadingLabel;

	/// <summary>
	/// Shares of the loading bar for each boot phase: the bar reaches connectingPart after
	/// connecting, grows by progress * updatingPart while downloading, and gets the full sum after
	/// sync. With 0.2, 0.5 and 0.3, a download at 40% shows 0.2 + 0.4 * 0.5 = 0.4.
	/// </summary>
	public float connectingPart;
	public float updatingPart;
	public float syncPart;

	public TutorialManager tutorialManager;
    /// <summary>
    /// When assigned, news is shown from _MainMenu only after this module IsDone; if any of
    /// navModules has started, news is skipped.
    /// </summary>
    public TutorialModule moduleToWait;
    public TutorialModule chestTutorial;
    public TutorialModule[] navModules;

    public GameObject fentazaSDK;

	public string intro;
	private IBackendService _backendService;

    /// <summary>
    /// Set only inside the in-app purchase init callback; pause and resume events before that are
    /// ignored.
    /// </summary>
    private bool isInitialized;

	public enum AppState
	{
		MainMenu,
		Menu,
		InGame
	}
	
	/// <summary>
	/// Each Invoke helper below calls the plain event first and then starts the async event as a
	/// coroutine, returning that coroutine or null.
	/// </summary>
	public event Action onStartGame;
    public event Func<IEnumerator> onStartGameAsync;
    public event Action onEndGame;
    public event Func<IEnumerator> onEndGameAsync;
    public event Action<int> onSceneChanged;
    public event Func<int, IEnumerator> onSceneChangedAsync;
	
	/// <summary>
	/// Set by ChangeScene; _MainMenu regenerates the stage only when a real scene load happened.
	/// </summary>
	bool isSceneChanged;

    public AppState state {
        get;
        private set;
    }

	string targetMenuName;
	Texture2D _screenShot;
    public Texture2D screenShot {
        get {
            return _screenShot;
        }
    }

	GameObject _title;

    /// <summary>
    /// The first Awake claims Instance; any later instance only logs an error and keeps running,
    /// while Instance stays the first one.
    /// </summary>
    public static ApplicationController Instance { get; private set; }

    void Awake() {
		//Check if instance is not unassigned yet
		if (Instance == null) {
			//If not, assign this
			Instance = this;
		}
		//If instance already exists
		else {
			Debug.LogError("More than one instance of " + GetType());
		}
		
		// Screen-sized target for GetScreenShot, which reads the whole screen into it.
		_screenShot = new Texture2D(Screen.width, Screen.height);

        Localization.language = this.language;

        Application.targetFrameRate = this.targetFrameRate;

        // The saved quality level defaults to the current one, so a first run keeps the project's
        // level.
        int qual = QualitySettings.GetQualityLevel();
        SecureInt qualSaved = SecurePrefs.GetInt("graphic_settings", qual);
        QualitySettings.SetQualityLevel((int)qualSaved, true);

        // A stored value below zero, including the -1 default for a missing key, means parallax
        // was never set, so it is turned on.
        if ((int)SecurePrefs.GetInt("parallax_settings", -1) < 0)
            SecurePrefs.SetInt("parallax_settings", 1);
    }

    void Start() {
        initLoadingLabel.text = Localization.Get(connectingLabel);

        // OnConnected is attached before Connect is called; if connecting completed during Connect
        // itself, a later subscription would miss it.
        _backendService = backendService.GetComponent(typeof(IBackendService)) as IBackendService;
        _backendService.onConnected += OnConnected;
        _backendService.Connect();
    }

    /// <summary>
    /// Last boot step after sync. The purchase-init handler is attached before the SDK object is
    /// spawned below, so a completion raised while spawning still reaches it.
    /// </summary>
    void OnSyncComplete() {
        MissionManager.Instance.InitMission();

        if (tutorialManager != null)
        {
            tutorialManager.Spawn();
        }

        Fentaza.Framework.FentazaSDK.InAppPurchase.onInitComplete += (bool initSuccess) =>
        {
            Notification.ClearNotification();
            isInitialized = true;

            CharacterManager.Initialize();
            UIController.Instance.CheckAll();

            RecordSessionStart();
            RecordSessionDaily();

            // Written only when no positive timestamp is stored, so it keeps the first run's time.
            SecureInt firstRunTimestamp = SecurePrefs.GetInt("first_run_timestamp", 0);
            if ((int)firstRunTimestamp <= 0)
                SecurePrefs.SetInt("first_run_timestamp", (int)DateTimeUtil.CurrentUnix);

            BugFixer.Fix();

            // The intro plays until it has been closed once; Intro then sets intro_viewed and goes
            // on to the main menu.
            if ((int)SecurePrefs.GetInt("intro_viewed", 0) == 0) {
                Intro();
            } else {
                MainMenu();
            }
        };

        ObjectPoolExtensions.Spawn(fentazaSDK);

        Notification.Initialize();
        Ads.Initialize();

        Ads.onVideoAdViewed += () => GameService.Instance.ReportAchievement("watch_100", 1, 100f);

        RewardManager.InitializeReward();

        GameService.Instance.Authenticate();

        initLoadingBar.value = connectingPart + updatingPart + syncPart;
    }

    /// <summary>
    /// The bar covers only the download share here. For example, progress 0.5 with connectingPart
    /// 0.2 and updatingPart 0.5 gives 0.45.
    /// </summary>
    private void OnDataFileLoading(float progress){
        initLoadingBar.value = connectingPart + (progress * updatingPart);
    }

    private void OnDataFileReceived(bool isSuccess)
    {
        // Player data is loaded before SyncAll runs.
        PlayerDataManager.Instance.Load();
        initLoadingBar.value = connectingPart + updatingPart;

        initLoadingLabel.text = Localization.Get(syncLabel);
        _backendService.SyncAll(OnSyncComplete);
    }

    private void OnConnected()
    {
        initLoadingBar.value = connectingPart;

        initLoadingLabel.text = Localization.Get(updatingLabel);
        // Unsubscribing first means a later connect event cannot start the download again.
        _backendService.onConnected -= OnConnected;
        _backendService.GetFile("base_data.db", OnDataFileLoading, OnDataFileReceived);
    }

    /// <summary>
    /// On resume a new session may start and pending notifications are cleared; on pause the
    /// session end is stored and notifications are scheduled.
    /// </summary>
    void OnApplicationPause(bool isPause) {
        if (isInitialized) {
            if (!isPause) {
                RecordSessionStart();
                RecordSessionDaily();
                Notification.ClearNotification();
            } else {
                RecordSessionEnd();
                ScheduleNotification();
            }
        }
    }

	void OnApplicationQuit() {
        RecordSessionEnd();
        ScheduleNotification();
    }

	private Coroutine InvokeOnStartGame() {
		if (onStartGame != null) {
			onStartGame();
		}
		// With several subscribers, invoking a Func delegate returns only the last handler's
		// result, so only that enumerator is started here.
		if (onStartGameAsync != null) {
			return StartCoroutine(onStartGameAsync());
		}
		return null;
	}
	
	private Coroutine InvokeOnEndGame() {
		if (onEndGame != null) {
			onEndGame();
		}
		if (onEndGameAsync != null) {
			return StartCoroutine(onEndGameAsync());
		}
		return null;
	}
	
	private Coroutine InvokeOnSceneChanged(int level) {
		if (onSceneChanged != null) {
			onSceneChanged(level);
		}
		if (onSceneChangedAsync != null) {
			return StartCoroutine(onSceneChangedAsync(level));
		}
		return null;
	}

    /// <summary>
    /// Adds each stamina change to the session_stamina_use total; pc and current are not used.
    /// </summary>
    void RecordStaminaUse(PlayerCharacter pc, int current, int diff) {
		SecureInt sessionStaminaUse = SecurePrefs.GetInt("session_stamina_use", 0);
		sessionStaminaUse += diff;
        SecurePrefs.SetInt("session_stamina_use", (int)sessionStaminaUse);
    }

    /// <summary>
    /// A new analytics session starts only after a gap of at least 1800 seconds since
    /// last_session_end. If the end was at 1000, a resume at 2500 (gap 1500) continues the old
    /// session, while 3000 (gap 2000) reports the previous session's stamina use and stored total,
    /// resets the use counter and starts a new session. With no stored end the default is 0, so the
    /// first call always starts a session.
    /// </summary>
    void RecordSessionStart() {
        int now = (int)DateTimeUtil.CurrentUnix;
        SecureInt lastSessionEnd = SecurePrefs.GetInt("last_session_end", 0);

        if (now - (int)lastSessionEnd >= 1800) {
            SecureInt staminaUse = SecurePrefs.GetInt("session_stamina_use", 0);
            SecureInt staminaTotal = SecurePrefs.GetInt("session_stamina_total", 0);
            Analytics.RecordSessionEnd((int)staminaUse, (int)staminaTotal);

            int totalStamina = 0;
            foreach (PlayerCharacter pc in CharacterManager.GetAllCharacters()) {
                if (pc.boughtStatus)
                    totalStamina += CharacterManager.GetStamina(pc);
            }

            SecurePrefs.SetInt("session_stamina_use", 0);
            Analytics.RecordSessionStart(totalStamina, Notification.NotificationSource);
        }

        // Removing before adding keeps a single subscription when this runs on every resume.
        CharacterManager.onStaminaUse -= RecordStaminaUse;
        CharacterManager.onStaminaUse += RecordStaminaUse;
    }

    /// <summary>
    /// Runs only when IsUniqueToday returns true for the login key. Relics are counted by star: 5,
    /// 4, and every other value falls into count_1_3.
    /// </summary>
    void RecordSessionDaily() {
        if (DateTimeUtil.IsUniqueToday("unique_login_timestamp", true)) {
            int count_1_3 = 0;
            int count_4 = 0;
            int count_5 = 0;

            foreach (RelicInventorySlot slot in PlayerDataManager.Instance.GetAllRelicSlot()) {
                if (slot.star == 5)
                    count_5++;
                else if (slot.star == 4)
                    count_4++;
                else
                    count_1_3++;
            }

            int progress = 0;
            List<EventQuest> quests = _backendService.GetEventQuests();
            // Only the first event quest's progress is reported, and it is 0 when there are none.
            if (quests.Count > 0)
                progress = _backendService.GetEventProgress(quests[0].id);

            Analytics.RecordSessionDaily(
                CharacterManager.GetLevel(CharacterManager.GetCharacter(0)) + 1,
                CharacterManager.GetLevel(CharacterManager.GetCharacter(1)) + 1,
                CharacterManager.GetLevel(CharacterManager.GetCharacter(2)) + 1,
                Store.coin,
                Store.gem,
                _backendService.IsConnected
            );

            // The second daily event is sent one second after the first.
            CoroutineHelper.DoAfter(this, 1f, () => {
                Analytics.RecordSessionDailyPost(count_1_3, count_4, count_5, progress,
                    BlessingManager.Instance.zeusCount,
                    BlessingManager.Instance.poseidonCount,
                    BlessingManager.Instance.hadesCount);
            });
        }
    }

    /// <summary>
    /// Stores the end time and the stamina total that the next RecordSessionStart reports, and
    /// stops counting stamina use.
    /// </summary>
    void RecordSessionEnd() {
        SecurePrefs.SetInt("last_session_end", (int)DateTimeUtil.CurrentUnix);
        CharacterManager.onStaminaUse -= RecordStaminaUse;

        int totalStamina = 0;
        foreach (PlayerCharacter pc in CharacterManager.GetAllCharacters()) {
            if (pc.boughtStatus)
                totalStamina += CharacterManager.GetStamina(pc);
        }

        SecurePrefs.SetInt("session_stamina_total", totalStamina);
    }

    /// <summary>
    /// Clears all notifications, then for each owned character below max stamina schedules a
    /// full-recovery alert. The delay is the time left on the current point plus one regen period
    /// per further missing point: max 5, stamina 2, timeLeft 100 and regen 300 give 100 + 2 * 300 =
    /// 700. Max(0, …) keeps the extra term from going negative.
    /// </summary>
    void ScheduleNotification() {
        Notification.ClearNotification();

        foreach (PlayerCharacter pc in CharacterManager.GetAllCharacters()) {
            int maxStamina = CharacterManager.GetMaxStamina(pc);
            if (pc.boughtStatus && !CharacterManager.HasStamina(pc, maxStamina)) {
                float timeLeft = CharacterManager.GetTimeLeft(pc);
                if (timeLeft > 0) {
                    int stamina = CharacterManager.GetStamina(pc);

                    float duration = timeLeft + (Mathf.Max(0, maxStamina - stamina - 1) * CharacterManager.STAMINA_REGEN_DURATION);

                    Notification.CreateNotification(
                        pc.id,
                        Localization.Get("general.notification.Hooray"),
                        pc.name + Localization.Get("general.notification.FullyRecovered"),
                        duration,
                        new Dictionary<string, string>(){
                            {
                                "source",
                                "session_source_<value>_full".Replace("<value>", pc.name.ToLower())
                            }
                        }
                    );
                }
            }
        }

        // The wheel alert is scheduled only while GetDifference is positive; the come-back
        // reminder is always scheduled.
        float difference = BlessingManager.Instance.GetDifference();

        if (difference > 0) {
            Notification.CreateNotification(
                1000,
                Localization.Get("general.notification.Hooray"),
                Localization.Get("general.notification.WheelReady"),
                difference,
                new Dictionary<string, string>(){
                    { "source", "session_source_wheel_ready" }
                }
            );
        }

        Notification.CreateNotification(
            1001,
            Localization.Get("general.notification.WhereAreYou"),
            Localization.Get("general.notification.WarriorsWaiting"),
            reminderDelay,
            new Dictionary<string, string>(){
                { "source", "session_source_come_back" } 
            }
        );
    }

    public IBackendService GetBackendService() {
        return _backendService;
    }

    public void ChangeState(AppState newState) {
        state = newState;
    }

    /// <summary>
    /// Turns off every camera without a GameCamera, waits for the end of the frame, and copies the
    /// screen into _screenShot. It then re-enables every camera in the list before loading. The
    /// list is cloned so it stays fixed while cameras are toggled.
    /// </summary>
    IEnumerator GetScreenShot(string sceneName, Func<IEnumerator> callback) {
        UIController.Instance.ShowLoading();

        Camera[] allCam = (Camera[])Camera.allCameras.Clone();
        foreach (Camera cam in allCam)	{
			if (!cam.GetComponent<GameCamera>())
                cam.enabled = false;
		}

        yield return new WaitForEndOfFrame();

        _screenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        _screenShot.Apply();

        foreach (Camera cam in allCam) {
            cam.enabled = true;
		}

        yield return StartCoroutine(ChangeSceneCo(sceneName, callback));
    }

    /// <summary>
    /// Order: load the scene, run the callback, raise scene-changed, drop the boot loading screen,
    /// unload unused assets, collect garbage, then hide the loading overlay.
    /// </summary>
    IEnumerator ChangeSceneCo(string sceneName, Func<IEnumerator> callback) {
        if (initLoadingScreen == null)
            UIController.Instance.ShowLoading();
        else if (initLoadingLabel != null)
            initLoadingLabel.text = Localization.Get(loadingLabel);

        AsyncOperation loadOp = Application.LoadLevelAsync(sceneName);
        yield return loadOp;

        if (callback != null)
            yield return StartCoroutine(callback());

        InvokeOnSceneChanged(Application.loadedLevel);

        if (initLoadingScreen != null) {
            initLoadingScreen.Recycle();
            initLoadingScreen = null;
            initLoadingBar = null;
            initLoadingLabel = null;
        }

        AsyncOperation unloadOp = ResourceManager.UnloadUnusedAssets();
        yield return unloadOp;

        System.GC.Collect();

        UIController.Instance.HideLoading();
    }

    /// <summary>
    /// Same-scene path: with no callback it waits one frame, then hides loading either way.
    /// </summary>
    IEnumerator InvokeCallback(Func<IEnumerator> callback) {
        if (callback != null)
            yield return StartCoroutine(callback());
        else
            yield return null;

        UIController.Instance.HideLoading();
    }

    /// <summary>
    /// SecurePrefs are saved before any load. A screenshot is taken only when going into MenuScene
    /// from a different scene.
    /// </summary>
    public void ChangeScene(string sceneName, Func<IEnumerator> callback) {
        SecurePrefs.Save();
        
        if (Application.loadedLevelName.Equals(sceneName)) {
            isSceneChanged = false;
            StartCoroutine(InvokeCallback(callback));
        } else {			
			isSceneChanged = true;
			
            if (!Application.loadedLevelName.Equals("MenuScene") && sceneName.Equals("MenuScene")) {
                StartCoroutine(GetScreenShot(sceneName, callback));
            } else {
                StartCoroutine(ChangeSceneCo(sceneName, callback));
            }
        }
    }

    public void Back() {
        UIController.Instance.Back();
    }

    /// <summary>
    /// day is 1-based: day 3 forces Rewards[2], and 0 or less grants nothing. The reward is given
    /// only after the backend confirms.
    /// </summary>
    private void GiveDailyRewards(int day) {
        if (day > 0) {
            _backendService.ConfirmDailyRewards(() => {
                Soomla.SequenceReward dailyRewards = RewardManager.DailyRewards;
                dailyRewards.ForceNextRewardToGive(dailyRewards.Rewards[day - 1]);
                dailyRewards.Give();

                Analytics.RecordCustom(
                    AnalyticsEvent.reward_daily,
                    new AnalyticsParam[] { AnalyticsParam.reward_daily_day },
                    new object[] { day }
                );
            });
        }
    }

    private void CheckDailyRewards() {
        _backendService.CheckDailyRewards(GiveDailyRewards);
    }

    /// <summary>
    /// Pops news until a valid item is found and shown; invalid items are skipped by recursion.
    /// When the queue is empty, daily rewards are checked instead.
    /// </summary>
    public void ShowNews() {
        News news = _backendService.PopNews();
        
        if (news == null) {
            CheckDailyRewards();
        } else if (news.isValid) {
            UIController.Instance.ShowNews(news);
        } else {
            ShowNews();
        }
    }

    /// <summary>
    /// The BGM stays paused while the intro prefab is shown; when its object is destroyed, the
    /// intro is marked viewed, BGM 0 plays and the main menu opens.
    /// </summary>
    public void Intro() {
        Audio2D.Instance.PauseBGM();
        
        GameObject prefab = ResourceManager.Load<GameObject>(intro);
        GameObject go = UIController.Instance.Show(prefab);
        ObjectNotifier notif = go.AddComponent<ObjectNotifier>();
        notif.onDestroyDelegate += () => {
            SecurePrefs.SetInt("intro_viewed", 1);
            Audio2D.Instance.PlayBGM(0);

            MainMenu();
        };
    }
	
	/// <summary>
	/// Regenerates the latest stage only after a real scene change. After titleDelay, it spawns the
	/// title if none exists and the state is still MainMenu.
	/// </summary>
	IEnumerator _MainMenu() {
        if (isSceneChanged) {
            yield return StageGenerator.GenerateStage(StageManager.latestStage, false);
        }

        StageGenerator.InitializeMovingStage();        
		UIController.Instance.ClearStates();
		Audio2D.Instance.PlayBGM(0);

        yield return null;

        CoroutineHelper.DoAfter(this, titleDelay, () => {
            if (_title == null && state == AppState.MainMenu) {
                _title = ResourceManager.Load<GameObject>(title).Spawn();
            }

            bool isTriggered = false;
            foreach (TutorialModule nm in navModules) {
                if (nm.isStarted) {
                    isTriggered = true;
                    break;
                }
            }

            if (!moduleToWait || moduleToWait.IsDone) {
                if (!isTriggered) {
                    ShowNews();
                }
            }
        });
	}
	
	public void MainMenu() {
		state = AppState.MainMenu;

		MenuState menuState = new MenuState () {
			menuGroup = ResourceManager.Load<MenuGroup> (mainMenuGroup),
			menuName = "MainMenu",
			sceneName = "MainScene",
			callback = _MainMenu
		};
		
		UIController.Instance.GoTo(menuState);
	}
	
	IEnumerator _GoToMenu() {
        yield return null;
		Audio2D.Instance.PlayBGM(0);
	}
	
	/// <summary>
	/// The screenshot is reloaded when leaving any scene other than MenuScene, or when leaving the
	/// GameOverMenu.
	/// </summary>
	public void GoToMenu(string menuName, params object[] parameter) {
		state = AppState.Menu;
		targetMenuName = menuName;
		bool reloadScreenshot = false;
		if (!UIController.Instance.currentState.sceneName.Equals("MenuScene") ||
			UIController.Instance.currentState.menuName.Equals("GameOverMenu")) {
			reloadScreenshot = true;   	
		}

		MenuState menuState = new MenuState () {
			menuGroup = ResourceManager.Load<MenuGroup> (detailMenuGroup),
			menuName = targetMenuName,
			sceneName = "MenuScene",
            appState = AppState.Menu,
			callback = _GoToMenu
		};
		
		UIController.Instance.GoTo(menuState, reloadScreenshot, parameter);
	}
	
	/// <summary>
	/// The stage is generated only when starting from MainScene. The start-game coroutine is
	/// awaited before GameController starts; a null return just waits one frame.
	/// </summary>
	IEnumerator _StartGame() {
		UIController.Instance.ShowLoading();
		
		if (Application.loadedLevelName.Equals("MainScene")) {
			yield return StageGenerator.GenerateStage(true);
		}
		
		if (_title) {
			_title.GetComponent<Animator>().SetTrigger("hide");
		}
		
		UIController.Instance.ClearStates();

        FPS.ResetAverage();
        FPS.StartAverage();

		yield return InvokeOnStartGame();

        GameController.Instance.StartGame();
	}
	
	IEnumerator _OptionDialog() {
		yield return null;
		SecurePrefs.SetInt("had_chosen_control", 1);
	}
	
	/// <summary>
	/// Until had_chosen_control is set, the option dialog opens in the target scene with the state
	/// unchanged, and _OptionDialog sets the flag.
	/// </summary>
	public void StartGame(string sceneName) {
		SecureInt hadChosenControl = SecurePrefs.GetInt("had_chosen_control", 0);

		if ((int)hadChosenControl == 0) {		
			MenuState state = new MenuState () {
				menuGroup = ResourceManager.Load<MenuGroup> (mainMenuGroup),
				menuName = "OptionDialog",
				sceneName = sceneName,
                appState = this.state,
                callback = _OptionDialog
			};
			
			UIController.Instance.GoTo(state);
		} else {
			this.state = AppState.InGame;
			
			MenuState state0 = new MenuState () {
				menuGroup = ResourceManager.Load<MenuGroup> (mainMenuGroup),
				menuName = "InGameMenu",
				sceneName = sceneName,
                appState = AppState.InGame,
                callback = _StartGame
			};
			
			UIController.Instance.GoTo(state0);
		}
	}
	
	public void StartGame() {
		StartGame("EndlessScene");
	}
	
	/// <summary>
	/// Ignored unless the state is InGame; the state itself is not changed here.
	/// </summary>
	public void EndGame() {
		if (!state.Equals(AppState.InGame))
			return;
		
		GameController.Instance.EndGame();
		InvokeOnEndGame();
	}
}
