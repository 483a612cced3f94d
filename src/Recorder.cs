/*
 * Feeds one character's statistics to RecordMonitor, with each category switched by its flag.
 * Update tracks idle time, horizontal travel split by ground and air, and time since the last hit.
 * The other handlers react to messages such as OnHit from the targetable's Hurt and OnSkill from
 * PowerSkill.FinishSkill.
 */
using UnityEngine;

public class Recorder : MonoBehaviour {
	public bool recordDeath;
	public bool recordSpawn;
	public bool recordTravel;
	public bool recordDamage;
	public bool recordCritical;
	public bool recordBlock;
	public bool recordDodge;
	public bool recordUnharmedTime;
	public bool recordHeal;
	public bool recordSkill;
	
	DefaultBehavior behavior;
	int bounceCombo;
	float idleTime;
	float unharmedTime;
	Vector3 lastPosition;
	
	void Start() {
		behavior = GetComponent<DefaultBehavior>();
		lastPosition = transform.position;
		
		if(recordSpawn)
			RecordMonitor.RecordSpawn(behavior.characterType);
	}
	
	void Update() {
		// While the character is dead, counters are cleared and nothing is recorded, so time spent
		// dead never counts as idle or unharmed.
		if(behavior.target.IsDead) {
			idleTime = 0;
			unharmedTime = 0;
			return;
		}
		
		if(recordTravel) {
			if(behavior.motion.onGround) {
				// reset bounce combo
				bounceCombo = 0;
			}
			
			if(transform.position == lastPosition)
				idleTime += Time.deltaTime;
			else {
				// The accumulated idle time is recorded on the first frame of movement; it is zero
				// if the character also moved the frame before.
				RecordMonitor.RecordIdleTime(idleTime);
				idleTime = 0;
			}
			
			float deltaX = Mathf.Abs(transform.position.x - lastPosition.x);
			if(deltaX > 0) {
				if(behavior.motion.onGround)
					RecordMonitor.RecordGroundTravel(deltaX);
				else RecordMonitor.RecordAirTravel(deltaX);
			}
			
			lastPosition = transform.position;
		}
		
		if(recordUnharmedTime) {
			unharmedTime += Time.deltaTime;
			// Sends the running total every frame, not only when the stretch ends.
			RecordMonitor.RecordUnharmedTime(unharmedTime);
		}
	}
	
	// Send by motion
	void OnJump() {
		if(recordTravel)
			RecordMonitor.RecordJump();
	}
	// Send by motion
	void OnBounce(int bouncedZombies) {
		if(recordTravel) {
			// The combo resets only on landing, so bounces of 2 and then 3 zombies in one airborne
			// stretch record combos of 2 and 5.
			bounceCombo += bouncedZombies;
			RecordMonitor.RecordBounce(bouncedZombies);
			RecordMonitor.RecordBounceCombo(bounceCombo);
		}
	}
	
	// Send by targetable
	void OnHit(Targetable.Hit hit) {
		if(recordDamage && behavior!=null) {
			if(behavior.characterType == CharacterType.Player)
				RecordMonitor.RecordDamageTaken(hit.damage);
			else RecordMonitor.RecordDamageDealt(hit.damage);
		}
		// Reset even when recordDamage is off.
		unharmedTime = 0;
	}
	// Send by targetable
	void OnHeal(float amount) {
		if(recordHeal)
			RecordMonitor.RecordDamageHealed(amount);
	}
	
	// Send by weapon
	void OnCritical() {
		if(recordCritical)
			RecordMonitor.RecordCritical();
	}
	
	// Send by targetable
	void OnBlock() {
		if(recordBlock)
			RecordMonitor.RecordBlock();
	}
	
	// Send by targetable
	void OnDodge() {
		if(recordDodge)
			RecordMonitor.RecordDodge();
	}
	
	// Send by powerskill
	void OnSkill(int targetCount) {
		if(recordSkill) 
			RecordMonitor.RecordSkill(targetCount);
	}
	
	// Send by targetable
	void OnDead(DefaultBehavior killer) {
		if(recordDeath && killer!=null) {
			if(killer.characterType == CharacterType.Player) {
				// Null when this character's behavior is not a Zombie.
				Zombie z = behavior as Zombie;
				RecordMonitor.RecordKill(z);
			}
			else RecordMonitor.RecordDeath(killer.characterType);
		}
	}
}
