/*
 * Runs a defend variant of NormalMode where the player must protect spawned NPCs. Each frame,
 * OnRun checks whether every NPC is dead; if so it locks the player out, shows BeforeEnd, and
 * calls Lose after 2.5 seconds. Otherwise, once needToSpawn is false, it starts the final wave
 * when waveInterval has passed since lastSpawn or no zombies remain. It wins when that wave has
 * spawned and been cleared with the player alive. SpawnNPC creates or resets the NPCs, and
 * OnDestroy recycles them.
 */
using UnityEngine;

public class DefendMode : NormalMode
{
	public GameObject[] npcs;

	public float npcHealth;

    /// <summary>
    /// Spawned instances, index-aligned with _npcBehaviors and the npcs prefabs.
    /// </summary>
    private GameObject[] _npcs;

	private DefaultBehavior[] _npcBehaviors;

    /// <summary>
    /// Latches the loss so its sequence runs once per run; OnStartGame clears it.
    /// </summary>
    private bool isLost;

	protected override void OnRun()
	{
        // Bypass the player behavior to detect if NPCs are all dead.
        bool bypass = true;

        // Before any NPCs exist the loss check never fires, while an empty NPC array leaves bypass
        // true.
        if (_npcBehaviors == null)
        {
            bypass = false;
        }
        else
        {
            foreach (DefaultBehavior behav in _npcBehaviors)
            {
                if (!behav.target.IsDead)
                {
                    bypass = false;
                    break;
                }
            }
        }

        if (bypass && !isLost)
        {
            HideCommonControl();
            isLost = true;

            Time.timeScale = 0.5f;

            // Invulnerable keeps the player from dying during the slow-motion loss sequence.
            player.AddComponent<Invulnerable>();

            PlayerBehavior pb = player.GetComponent<PlayerBehavior>();
            pb.Exclude();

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
                
                Lose();
            });
        }
        else if (!needToSpawn && !isWin && !isLost)
        {
            if (!isFinalWave)
            {
                // Unscaled time keeps slow motion from delaying the final wave; with waveInterval
                // 20 and lastSpawn 100 it starts at 120 unless the zombies are cleared sooner.
                float offset = Time.unscaledTime - lastSpawn;

                if (offset >= BasicZombieSpawner.Instance.waveInterval || Zombie.zombies.Count == 0)
                {
                    FinalWave(SpawnFinalWave);
                }
            }
            else
            {
                if (finalWaveSpawned && Zombie.zombies.Count == 0)
                {
                    // In case the player died and revived during the final wave.
                    var pb = player.GetComponent<PlayerBehavior>();

                    if (!pb.target.IsDead)
                        Win();
                }
            }
        }
	}

	void Start()
	{
		// Spawns NPCs on scene start; the later call in OnStartGame reuses them rather than
		// spawning a second set.
		SpawnNPC();
	}

	void OnDestroy()
	{
        if (_npcs != null)
        {
            foreach (GameObject npc in _npcs)
            {
                // Recycle.
                npc.Recycle();
            }
        }
	}

    protected override void OnStartGame()
    {
        base.OnStartGame();

        isLost = false;

        SpawnNPC();

        // The spawner's Follow tracks the player on Y only.
        Follow follow = BasicZombieSpawner.Instance.GetComponent<Follow>();

        if (follow)
        {
            follow.target = player;
            follow.xAxis = false;
            follow.yAxis = true;
        }
    }

    protected override void OnEndGame()
    {
        // Disable all of NPCs
        foreach (DefaultBehavior behav in _npcBehaviors)
        {
            behav.Exclude();
        }
    }

    /// <summary>
    /// Spawns a fresh set when none exist or fewer exist than there are prefabs. Otherwise it
    /// restores npcHealth and revives every Revivable child of the existing NPCs.
    /// </summary>
    void SpawnNPC()
    {
        if (_npcs == null || _npcs.Length < npcs.Length)
        {
            if (npcs != null)
            {
                _npcs = new GameObject[npcs.Length];
                _npcBehaviors = new DefaultBehavior[npcs.Length];
                
                for (int i = 0; i < npcs.Length; ++i)
                {
                    GameObject npc = npcs[i].Spawn();
                    DefaultBehavior behav = npc.GetComponent<DefaultBehavior>();
                    behav.stat.health = npcHealth;
                    // SetDirty comes before UpdateHealth, so the new health value is picked up.
                    behav.stat.SetDirty();
                    behav.target.UpdateHealth();
                    
                    _npcs[i] = npc;
                    _npcBehaviors[i] = behav;
                }
            }
        }
        else
        {
            foreach (DefaultBehavior behav in _npcBehaviors)
            {
                behav.stat.health = npcHealth;
                behav.stat.SetDirty();

                Revivable rev;
                Component[] revivables = behav.GetComponentsInChildren(typeof(Revivable));

                for (int i = 0; i < revivables.Length; ++i)
                {
                    rev = (Revivable)revivables[i];
                    rev.Revive();
                }
            }
        }
    }
}
