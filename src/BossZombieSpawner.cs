/*
 * Adds a boss phase, driven by kills, to the wave spawner. Once zombieKilledCount exceeds
 * bossCrystalValue, the next spawn tick puts zombies to sleep and spawns the boss instead of a
 * wave, and spawning stays blocked while isBossTime is set. Each kill recolours the crystal's
 * shader overlays toward the end colours. When BossNotifier reports the boss kill, the crystal
 * explodes, and crystalCrackAfter seconds later EndBoss cracks it and resets the kill count for
 * the next cycle.
 */
using DaikonForge.Tween;
using UnityEngine;
using System;

/// <summary>
/// Controlls zombie spawn speed and position
/// </summary>


public class BossZombieSpawner : BasicZombieSpawner {
	public Animator crystalObject;
	public SpriteRenderer crystalRenderer;
	public Color startColor1 = Color.white;
	public Color endColor1 = Color.white;
	public Color startColor2 = Color.white;
	public Color endColor2 = Color.white;
	public GameObject crystalExplodeEffect;
	public AudioClip crumblingSound;
	public float crystalCrackAfter;

	public int bossCrystalValue;
	public int bossID;

	private event Action crystalDestroyedEvent;
	public event Action onCrystalDestroyed {
		add {
			crystalDestroyedEvent += value;
		}
		remove {
			crystalDestroyedEvent -= value;
		}
	}

	public bool isBossTime {get; private set;}

	public float killRatio {
		get{
			// For example, 30 kills against a value of 60 give 0.5, and any count past the value
			// is clamped to 1.
			return Mathf.Clamp01(zombieKilledCount/(float)bossCrystalValue);
		}
	}

	private void OnDestroy() {
		BossNotifier.onBossKill -= DestroyCrystal;
	}

	private float InterpolateChannel(float a, float b, float ratio) {
		float a255 = a*255f;
		float b255 = b*255f;
		// Blends in squared space: ratio 1 gives a and ratio 0 gives b. With a = 1, b = 0 and
		// ratio 0.5, the result is sqrt(0.5), about 0.71, not 0.5.
		float p255 = Mathf.Sqrt(a255*a255*ratio + b255*b255*(1-ratio));
		return p255/255f;
	}

	private Color InterpolateColor(Color a, Color b, float ratio) {
		Color returnVal = new Color();
		returnVal.r = InterpolateChannel(a.r, b.r, ratio);
		returnVal.g = InterpolateChannel(a.g, b.g, ratio);
		returnVal.b = InterpolateChannel(a.b, b.b, ratio);
		returnVal.a = a.a*ratio + b.a*(1f-ratio);
		return returnVal;
	}

	private void UpdateCrystal() {
		var ratio = killRatio;
		if(ratio >= 1f) {
			crystalRenderer.material.SetColor("_Overlay1", endColor1);
			crystalRenderer.material.SetColor("_Overlay2", endColor2);
		} else {
			// Passes 1 - ratio, so with no kills the start colours show and near full kills the
			// end colours show.
			crystalRenderer.material.SetColor("_Overlay1", InterpolateColor(startColor1, endColor1, 1f-ratio));
			crystalRenderer.material.SetColor("_Overlay2", InterpolateColor(startColor2, endColor2, 1f-ratio));
		}
	}


	protected override void Spawn() {
		// The test is strictly greater, so a count exactly equal to bossCrystalValue still spawns
		// a normal wave.
		if(zombieKilledCount > bossCrystalValue && isBossTime == false) {
			SpawnBoss();
		} else {
			base.Spawn();
		}
	}

	private void SpawnBoss() {
		Zombie.SleepAll();
		SpawnZombie(bossID, -1);
		Audio2D.Instance.PlayBGM(2);

		// Removing the handler before adding it keeps a single subscription even if SpawnBoss runs
		// again.
		BossNotifier.onBossKill-= DestroyCrystal;
		BossNotifier.onBossKill += DestroyCrystal;

		isBossTime = true;
	}
	
	private void DestroyCrystal(Zombie boss) {
		// Unsubscribes at once, so a later boss kill cannot trigger a second explosion.
		BossNotifier.onBossKill -= DestroyCrystal;

		Audio2D.Instance.PlayBGM(3);
		GameCamera.Instance.Shake(new Vector2(0.5f, 0.5f), 5.0f, 0.0f, true);
		crystalExplodeEffect.Spawn(crystalObject.transform.position);

		if(crumblingSound) {
			crumblingSound.PlayOneShot();
		}

		GameController.Instance.player.GetComponent<PlayerControl>().activeSkill = false;

		Coroutiner.WaitAndDo(crystalCrackAfter, EndBoss);
	}

	private void EndBoss() {
		// The crack animation and event fire only while still in game, but the boss flag and kill
		// count are reset either way.
		if(ApplicationController.Instance.state == ApplicationController.AppState.InGame) {
			crystalObject.Play("Base.crack");

			if(crystalDestroyedEvent != null) crystalDestroyedEvent();
		}
		
		isBossTime = false;
		zombieKilledCount = 0;
	}

	#region overriding super class

	protected override bool IsValidToSpawn {
		get {
			return isBossTime == true ? false : base.IsValidToSpawn;
		}
	}

	protected override void RegisterKill(Zombie killedZombie) {
		base.RegisterKill(killedZombie);

		UpdateCrystal();
	}

	#endregion
	#region public functions 

	public void UpdateBoss() {
		crystalObject.Play("Base.floating");
		UpdateCrystal();
	}

	public override void StartSpawn() {
		crystalObject.gameObject.SetActive(true);
		crystalObject.Play("Base.floating");
		UpdateCrystal();
		base.StartSpawn();
	}
	#endregion
}
