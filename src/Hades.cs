/*
 * Revival summon: Awake pauses pausable objects when the game is a RevivableGame, and Start turns
 * to face the player and plays the spawn sound. ShowUpDone switches to the cast animation and
 * changes the stage lighting, keeping the earlier colors. CastSpell revives the player and
 * schedules KillZombies after killDelay, which kills each non-boss zombie and resumes paused
 * objects. CastingDone restores the lighting.
 */
using UnityEngine;

public class Hades : MonoBehaviour
{
	public GameObject hadesSequence;
	public GameObject hadesSpellEffect;
	public GameObject castingEffect;

	public AudioClip spawnSound;
	public AudioClip hadesSpellSound;
	public AudioClip sequenceSound;
	public AudioClip shakeSound;
	public AudioClip outSound;

	public float killDelay;
	public float shakeDuration;
	public Vector3 shakeVector;

	public Color ambientColor;
	public Color unlitColor;
	public float transDuration;
	private Color currentAmbient;
	private Color currentUnlit;

	private Animator animator;
	private GameObject player;

	private void Awake()
	{
		if (GameController.Instance != null && GameController.Instance is RevivableGame)
		{
			animator = GetComponent<Animator>();
			Pausable.PauseObject();
		}
	}

	private void Start()
	{
		player = GameController.Instance.player;

		Vector3 p = transform.position;
		// Mirrored when standing to the right of the player, so it faces left toward them.
		if (p.x > player.transform.position.x)
		{
			transform.localScale = new Vector3(-1, 1, 1);
		}

		spawnSound.PlayOneShot();
	}

	private void ShowUpDone()
	{
		animator.Play("cast");

		// The returned colors are kept so CastingDone can transition back to them.
		currentAmbient = StageDisplayManager.Instance.ChangeAmbient(ambientColor, transDuration);
		currentUnlit = StageDisplayManager.Instance.ChangeUnlit(unlitColor, transDuration);
	}

	private void ShowSequence()
	{
		if (sequenceSound)
		{
			sequenceSound.PlayOneShot();
		}
		UIController.Instance.Show(hadesSequence);
	}

	private void CastSpell()
	{
		// The spell sound plays only when there are zombies to hit; the shake sound always plays.
		if (Zombie.zombies.Count > 0)
			hadesSpellSound.PlayOneShot();
		shakeSound.PlayOneShot();
		castingEffect.Spawn(transform.position);
		GameCamera.Instance.Shake(shakeVector, shakeDuration);

		this.DoAfter(killDelay, KillZombies);

		((RevivableGame)GameController.Instance).Revive();
	}

	private void KillZombies()
	{
		DefaultBehavior player = this.player.GetComponent<DefaultBehavior>();

		foreach (Zombie z in Zombie.zombies)
			if (z.characterType != CharacterType.Boss)
			{
				// The player's behavior is passed as the killer.
				z.target.Dead(player);
				// The effect sits half a unit above each zombie with a random spin about Z.
				hadesSpellEffect.Spawn(z.transform.position + new Vector3(0, 0.5f ,0), Quaternion.Euler(new Vector3(0, 0, Random.Range(0f, 360f))));
			}

		// Undoes the pause made in Awake once the zombies are dead.
		Pausable.ResumeObject();
	}

	private void CastingDone()
	{
		StageDisplayManager.Instance.ChangeAmbient(currentAmbient, transDuration);
		StageDisplayManager.Instance.ChangeUnlit(currentUnlit, transDuration);
		outSound.PlayOneShot();
	}
}
