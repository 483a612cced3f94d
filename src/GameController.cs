/*
 * Base for game modes that keeps the single Instance, the player object and a Run, Pause, Dead or
 * GameOver state. It exposes start, pause, resume and end events, which subclasses raise through
 * the Invoke helpers. Subclasses supply Init, PreparePlayer, OnPlayerDeath, StartGame and EndGame,
 * and shared helpers attach and detach player controls and a stat Recorder. Control flags are
 * carried across uninstall and install through lastPCState, so a pause keeps whatever was enabled.
 */
using UnityEngine;
using System;

public abstract class GameController : MonoBehaviour {
	public AudioClip spawnSound;
	public GameObject spawnEffect;

	public abstract float completionRatio{get;}
    public abstract string completionString { get; }
    public static GameController Instance { get; protected set; }

	/// <summary>
	/// These starting flags are used by the first InstallControl; after that the field holds
	/// whatever UninstallControl read back.
	/// </summary>
	protected PlayerControl.PCState lastPCState = new PlayerControl.PCState () {
		isEnabled = true
		, activeAttack = true 
		, activeMove = true 
		, activeJump = true 
		, activeSkill = true 
		, activeZeus = true 
		, activePoseidon = true
	};

	public event System.Action onGameStart;
	public event System.Action onGamePause;
	public event System.Action onGameResume;
	public event System.Action onGameEnd;
	
	public static void ForceDestroy ()
	{
		// Destroy(Instance) removes only the component, not its game object.
		Destroy (Instance.player);
		Destroy (Instance);
		Instance = null;
	}

	public GameObject player{ get; protected set; }
	public GameState state{ get; protected set; }
    public bool isWin { get; protected set; }
    public bool isPausable { get; set; }
    
    protected abstract void Init ();

	protected abstract PlayerBehavior PreparePlayer (bool resetAll);
	protected abstract void OnPlayerDeath ();

	public abstract void StartGame ();
	public abstract void EndGame ();

	void Awake ()
	{
		if (Instance == null) {
			Instance = this;
		} else {
			Debug.LogError ("More than one instance of " + GetType ());
			Destroy (this);
		}
		// Init runs for a duplicate as well, since Unity defers the Destroy above until the end of
		// the frame.
		Init ();
	}

	void OnApplicationFocus (bool isFocus)
	{
		// Losing focus pauses the game unless the round is won or time is already frozen at zero.
		if (!isFocus && !isWin && Time.timeScale != 0f) {
			PauseGame ();
		}
	}

	protected void InvokeOnGameStart(){
		if (onGameStart != null) {
			onGameStart ();
		}
	}
	protected void InvokeOnGamePause(){
		if(onGamePause != null){
			onGamePause();
		}
	}
	protected void InvokeOnGameResume(){
		if (onGameResume != null) {
			onGameResume ();
		}
	}
	protected void InvokeOnGameEnd(){
		if (onGameEnd != null) {
			onGameEnd ();
		}
	}

	protected void InstallControl ()
	{
		if (player != null) {
			PlayerBehavior pc = player.GetComponent<PlayerBehavior> ();
			if (pc != null) {
                // prevent spawning when dead player is still there
                if (!pc.target.IsDead)
                {
                    ControlScheme cs = ControlScheme.GetControl();
                    PlayerControl pcc = cs.Install(player);
                    pcc.pcState = lastPCState;
                }
			}
		}
	}

	protected void UninstallControl(){
		ControlScheme cs = ControlScheme.GetControl();
		PlayerControl pcc = cs.UnInstall(player);
		if(pcc){
			// If nothing was uninstalled, the previous flags are kept.
			lastPCState = pcc.pcState;
		}
	}

	protected void HideCommonControl(){
		PlayerControl pcc = player.GetComponent<PlayerControl>();
		if(pcc != null && pcc.gui != null){
			Transform common = pcc.gui.transform.Find("Common");
			if(common != null) {
				NGUITools.SetActive(common.gameObject, false);
			}
		}
	}

	protected void InstallRecorder ()
	{
        // The Recorder is added at most once, with every recording flag switched on.
        if (player && !player.GetComponent<Recorder>())
        {
			Recorder recorder = player.AddComponent<Recorder> ();
			recorder.recordDeath = true;
			recorder.recordTravel = true;
			recorder.recordDamage = true;
			recorder.recordCritical = true;
			recorder.recordBlock = true;
			recorder.recordDodge = true;
			recorder.recordUnharmedTime = true;
			recorder.recordHeal = true;
			recorder.recordSkill = true;
		}
	}

	protected void UninstallRecorder(){
		if (player && player.GetComponent<Recorder>()) {
			Destroy (player.GetComponent<Recorder> ());
		}
	}

    public virtual void ResumeGame()
    {
        // Has no effect unless the game is paused.
        if (state == GameState.Pause)
        {
            InstallControl();
            MenuGroup mg = ResourceManager.Load<MenuGroup>(ApplicationController.Instance.mainMenuGroup);
            MenuState after = new MenuState() {
                menuGroup = mg,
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

    public virtual void PauseGame()
    {
        // Needs both the Run state and isPausable; missions are saved as the game freezes.
        if (state == GameState.Run && isPausable)
        {
            state = GameState.Pause;
            Time.timeScale = 0f;
            UninstallControl();
            MissionManager.Instance.Save();

            MenuGroup mg = ResourceManager.Load<MenuGroup>(ApplicationController.Instance.pauseMenuGroup);
            MenuState after = new MenuState() {
                menuGroup = mg,
                menuName = "PauseMenu",
                sceneName = Application.loadedLevelName,
                appState = ApplicationController.AppState.InGame
            };
            UIController.Instance.GoTo(after);
            FPS.StopAverage();
            InvokeOnGamePause();
        }
    }

	public enum GameState
	{
		Run,
		Pause,
		Dead,
		GameOver,
	}
}
