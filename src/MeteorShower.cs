/*
 * Power skill that dims the stage lighting, drops randomly aimed meteors from a fixed height on a
 * timer, and after a delay damages and burns every living zombie. Perform receives the QTE result
 * as ratio. ConfirmSkill starts the meteors and schedules ApplyDamage, which stops them, reports
 * the hit count and restores the saved lighting.
 */
using UnityEngine;

public class MeteorShower : PowerSkill {
	public Color ambient;
	public Color unlit;
	public float transTime;
	
	public Vector2 shakeMagnitude;
	public float shakeDuration;
	public float damageAfter;
	
	// meteor generator
	public GameObject meteor;
	public float interval;
	public float height;
	public float minX;
	public float maxX;
	public float minRot;
	public float maxRot;	
	
	// ratio
	public float minRatio;
	public float maxRatio;
	float ratio;
	
	// state
	bool isConfirmed;
	Color currentAmbient, currentUnlit;
	float _interval;
	
	protected override void Update() {
		base.Update();
		
		if(isConfirmed) {
			_interval += Time.deltaTime;
			
			if(_interval >= interval) {
				SpawnMeteor();
				_interval = 0;
			}
		}
	}
	
	protected override void Perform(object parameter) {
		currentAmbient = StageDisplayManager.Instance.ChangeAmbient(ambient, transTime);
		currentUnlit = StageDisplayManager.Instance.ChangeUnlit(unlit, transTime);
		
		// The QTE parameter must be a boxed float, or this cast throws.
		ratio = (float) parameter;
		
		// animation is synced to a qte event with no parameter
		behavior.PlayAnimation("skill");
		GameCamera.Instance.Shake(shakeMagnitude, shakeDuration, 0, true);
	}
	
	protected override void ConfirmSkill() {
		isConfirmed = true;
		SpawnMeteor();
		
		CoroutineHelper.DoAfter(this, damageAfter, ApplyDamage);
	}
	
	protected void ApplyDamage() {
		isConfirmed = false;
		
		int count = 0;
		float r = maxRatio-minRatio; // remap 0-1 to range(min, max)
		// With minRatio 0.5, maxRatio 1.5 and ratio 0.4, ratioApplied is 0.4 × 1 + 0.5 = 0.9.
		float ratioApplied = ratio*r + minRatio;
		
		foreach(var t in Zombie.zombies) {
			if(!t.target.IsDead) {
				t.target.Hurt((baseDamage+bonusDamage)*ratioApplied, t.transform.position, behavior);
				((FireBallWeapon)behavior.weapon).Burn(t.gameObject);
				count++;
			}
		}
		
		FinishSkill(count);
		
		StageDisplayManager.Instance.ChangeAmbient(currentAmbient, transTime);
		StageDisplayManager.Instance.ChangeUnlit(currentUnlit, transTime);
	}
	
	private void SpawnMeteor() {
		var p = meteor.Spawn(new Vector2(Random.Range(minX, maxX), height));
		ExplodingProjectile ep = p.GetComponent<ExplodingProjectile>();
		Quaternion q = new Quaternion();
		q.eulerAngles = new Vector3(0,0,Random.Range(minRot,maxRot));
		// Rotates the right vector by the random z angle so the meteor flies that way at its own
		// speed.
		ep.SetVelocity(q*Vector3.right * ep.speed);
	}
}
