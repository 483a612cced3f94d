// The host's part for play: the game scenes (MainMenu.StartEndless/StartOtherMode load them by name; the level stages play in
// MainScene, where StageGenerator spawns the stage's mode), each holding ground, stage and camera and its mode from Resources/Game.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	public const string Endless = "EndlessScene", Defend = "DefendScene", Timed = "TimedScene", Trial = "TrialScene";

	static partial void RegisterGame()
	{
		Mode(Endless, "Game/EndlessMode");
		Mode(Defend, "Game/DefendMode");
		Mode(Timed, "Game/TimedAttackMode");
		Mode(Trial, "Game/DummyGame");
	}

	static void Mode(string scene, string mode)
	{
		SceneBuilder.Register(scene, () => { BuildMain(); Spawn(mode); });
	}

	// Ground (layer Terrain, wide enough for a body thrown aside at death), the floor the coins bounce on, and the backdrop following the player with the camera.
	static partial void AddPlayParts()
	{
		// The layer collision matrix: heroes pass through zombies, rising or sleeping ones (layer Empty) too, so a fever fall
		// ends on the ground, not on a zombie paused under it.
		int player = LayerMask.NameToLayer("Player");
		Physics2D.IgnoreLayerCollision(player, 11);
		Physics2D.IgnoreLayerCollision(player, LayerMask.NameToLayer("Empty"));
		var ground = new GameObject("Ground");
		Box(ground, new Vector2(0f, -2f), new Vector2(200f, 2f));
		var floor = new GameObject("Floor").transform;
		floor.position = new Vector3(0f, -1f, 0f);
		var stage = Object.FindObjectOfType<StageDisplayManager>();
		stage.name = "MovingStage";
		stage.tag = "FollowPlayer";
		// The stage carries the camera; it follows the hero along the ground (the modes follow y for a moment at the start,
		// the fever all the way up its flight), kept over the ground.
		var follow = stage.gameObject.AddComponent<Follow>();
		follow.xAxis = follow.yAxis = follow.smoothing = true;
		follow.threshold = new Vector2(0.5f, 0f);
		follow.min = new Vector2(-13.6f, 0f);
		follow.max = new Vector2(13.6f, 40f);
		Camera.main.transform.SetParent(stage.transform, false);
		stage.particlePlanes = new[] { floor };
		new GameObject("CharacterAnimation").AddComponent<CharacterAnimation>();
		new GameObject("ShieldClips").AddComponent<ShieldClips>();
	}

	static void Box(GameObject go, Vector2 pos, Vector2 size)
	{
		go.layer = LayerMask.NameToLayer("Terrain");
		go.transform.position = pos;
		go.AddComponent<BoxCollider2D>().size = size;
	}
}

// The animator controllers of the characters (art left blank): idle/walk from the parameters, the attack trigger, and the
// clip events: ConfirmAttack mid-attack, ConfirmSkill mid-skill (the Lich King's death carpet too), DestroyParent when a zombie's
// death clip ends, ConfirmDead when the Lich King's fake death or revival ends. Hades' clips too (see DriveHades).
public class CharacterAnimation : MonoBehaviour
{
	readonly Dictionary<Animator, float> last = new Dictionary<Animator, float>();
	readonly Dictionary<Animator, (int plays, float at)> hadesState = new Dictionary<Animator, (int, float)>();

	void LateUpdate()
	{
		foreach (var b in FindObjectsOfType<DefaultBehavior>())
			if (b.animator != null) Drive(b.animator, b is Zombie);
		foreach (var h in FindObjectsOfType<Hades>())
			DriveHades(h.GetComponent<Animator>());
	}

	// Hades plays while the game is paused, so his clips run on unscaled time, 0.5 s each: show_up ends with ShowUpDone
	// (Hades then plays cast); cast opens with ShowSequence, casts with CastSpell midway and ends with CastingDone; then
	// out, at whose end he goes (DestroySelf).
	void DriveHades(Animator a)
	{
		if (a.playedStates.Count == 0) a.Play("show_up");
		(int plays, float at) h;
		if (!hadesState.TryGetValue(a, out h) || h.plays != a.playedStates.Count)
			hadesState[a] = h = (a.playedStates.Count, Time.unscaledTime);
		float t = (Time.unscaledTime - h.at) / 0.5f, t0 = t - Time.unscaledDeltaTime / 0.5f;
		var s = a.GetCurrentAnimatorStateInfo(0);
		if (s.IsName("show_up")) {
			if (t >= 1f) a.FireEvent("ShowUpDone");
		} else if (s.IsName("cast")) {
			if (t0 < 0f) a.FireEvent("ShowSequence");
			if (t0 < 0.5f && t >= 0.5f) a.FireEvent("CastSpell");
			if (t >= 1f) {
				a.FireEvent("CastingDone");
				a.Play("out");
			}
		} else if (s.IsName("out") && t >= 1f) {
			a.FireEvent("DestroySelf");
		}
	}

	void Drive(Animator a, bool zombie)
	{
		a.stateLength = 0.5f;
		a.ResetTrigger("hurted");
		var s = a.GetCurrentAnimatorStateInfo(0);
		float t = s.normalizedTime, t0;
		if (!last.TryGetValue(a, out t0) || t0 > t) t0 = -1f;
		last[a] = t;
		if (a.GetBool("dead")) {
			if (!s.IsName("dead")) a.Play("dead");
			else if (zombie && t0 < 1f && t >= 1f) a.FireEvent("DestroyParent");
			return;
		}
		if (s.IsName("fake_dead") || s.IsName("revive")) {
			if (t0 < 1f && t >= 1f) a.FireEvent("ConfirmDead");
			if (t >= 1f && s.IsName("revive")) a.Play("idle");
			return;
		}
		if (a.GetBool("attack")) {
			a.ResetTrigger("attack");
			a.Play("attack");
		} else if (s.IsName("attack") || s.IsName("skill") || s.IsName("attack_death_carpet")) {
			if (t0 < 0.5f && t >= 0.5f) a.FireEvent(s.IsName("attack") ? "ConfirmAttack" : "ConfirmSkill");
			if (t >= 1f) a.Play("idle");
		} else if (s.IsName("idle") || s.IsName("walk") || s.IsName("dead") || a.playedStates.TrueForAll(p => p.StartsWith("Overlay."))) {
			string next = a.GetFloat("vX") > 0.1f ? "walk" : "idle";
			if (!s.IsName(next)) a.Play(next);
		}
	}
}
