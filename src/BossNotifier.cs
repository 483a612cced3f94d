/*
 * Publishes the boss on this object through static properties and events: Start registers it,
 * shows its health bar and raises onBossSpawn; death halves time scale and raises onBossKill;
 * destroy restores time and clears the boss.
 */
using UnityEngine;
using System;

public class BossNotifier : MonoBehaviour {

	public static event Action<Zombie> onBossSpawn;
	public static event Action<Zombie> onBossKill;
	public static Zombie BossInstance { get; private set; }
	public static BossNotifier Instance { get; private set; }

	void Start() {
		BossInstance = GetComponent<Zombie>();
		Instance = this;
		BossHP.Show(BossInstance);
		if (onBossSpawn != null) onBossSpawn(BossInstance);
	}

	void OnDead() {
		Time.timeScale = 0.5f;
		if (onBossKill != null) onBossKill(BossInstance);
	}

	void OnDestroy() {
		Time.timeScale = 1;
		BossHP.Hide();
		BossInstance = null;
	}
}
