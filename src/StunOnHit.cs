using UnityEngine;

/// <summary>
/// Adds a Stun to an attacked target when a pseudo-random proc fires.
/// </summary>
public class StunOnHit : MonoBehaviour {
	public int chance;
	public float duration;
	public GameObject effect;
	
	PRD _stunChance;
	PRD stunChance { get {
		// should use this to match event probability that has been set in editor
		if(_stunChance==null || _stunChance.probability!=chance)
			_stunChance = new PRD(chance);
		return _stunChance;
	} }
	
	void OnAttack(BasicWeapon.Hit hit) {
		if(stunChance.isProc) {
			var stun = hit.target.gameObject.AddComponent<Stun>();
			stun.duration = duration;
			stun.effect = effect;
		}
	}
}
