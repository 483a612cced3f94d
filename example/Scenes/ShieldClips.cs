// The host's part beside CharacterAnimation: the clips of the shield bearers that the blank art lacks. The knight's swing
// ends (its second ConfirmAttack) with the sword stuck in the ground: pull_sword, the while it can be hurt. The hoplite's
// counter strikes (ConfirmAttack) mid-clip and ends with ConfirmSkill.
using System.Collections.Generic;
using UnityEngine;

public class ShieldClips : MonoBehaviour
{
	const float pullTime = 3f;
	readonly Dictionary<Animator, float> last = new Dictionary<Animator, float>();

	void LateUpdate()
	{
		foreach (var b in FindObjectsOfType<DefaultBehavior>())
			if (b.animator != null && !b.animator.GetBool("dead") && (b.target is ZombieKnightTarget || b.weapon is SpartanSpear)) Drive(b.animator);
	}

	void Drive(Animator a)
	{
		var s = a.GetCurrentAnimatorStateInfo(0);
		float t = s.normalizedTime, t0;
		if (!last.TryGetValue(a, out t0) || t0 > t) t0 = -1f;
		last[a] = t;
		if (s.IsName("attack") && a.GetComponentInParent<ZombieKnightTarget>() != null && t >= 0.9f) {
			a.FireEvent("ConfirmAttack");
			a.Play("pull_sword");
		} else if (s.IsName("pull_sword") && t >= pullTime) {
			a.Play("idle");
		} else if (s.IsName("counter")) {
			if (t0 < 0.5f && t >= 0.5f) a.FireEvent("ConfirmAttack");
			if (t >= 1f) {
				a.FireEvent("ConfirmSkill");
				a.Play("idle");
			}
		}
	}
}
