using UnityEngine;

/// <summary>
/// Spawns an extra projectile from the weapon when a pseudo-random proc fires during an attack.
/// </summary>
public class ProjectileOnAttack : MonoBehaviour {
	public int probability;
	public BasicProjectile projectile;
	
	public float damageScale;
	public float flatDamage;
	public bool useFlatDamage;
	
	DefaultBehavior behavior;
	PRD _prd;
	PRD prd { get {
		// should use this to match event probability that has been set in editor
		if(_prd==null || _prd.probability!=probability)
			_prd = new PRD(probability);
		return _prd;
	} }

	void Start () {
		behavior = GetComponent<DefaultBehavior>();
	}
	
	void OnAttacking() {
		if(prd.isProc)
			GenerateProjectile();
	}
	
	private void GenerateProjectile() {
		// The projectile always starts at the weapon start point and moves only horizontally in
		// the facing direction.
		var p = projectile.Spawn(behavior.weapon.start.position);
		p.weaponSource = behavior.weapon;
		
		// calculate damage scale, based on how the events setup in the editor
		if(useFlatDamage)
			p.damageScale = flatDamage / behavior.stat.modified.damage; // convert flat damage amount to damage scale based on player's damage
		else p.damageScale = damageScale;
		
		// calculate spawn velocity
		p.SetVelocity(new Vector2((int)behavior.motion.direction,0) * p.speed);
	}
}
