/*
 * Vine strike driven by animator triggers that deals damage through a borrowed weapon. Strike
 * checks a line shifted left by radius and, only if that misses, one shifted right, so it hurts at
 * most one target at weaponSource's scaled damage. Burrow and Harden toggle the blocking wall.
 */
using UnityEngine;

public class Vine : MonoBehaviour {
	public BasicWeapon weaponSource;
	public float scale;
	public Transform start;
	public Transform end;
	public float radius;
	public LayerMask targetFilter;
	public GameObject wall;
	private RaycastHit2D[] hitData;
	private Animator animator;
	
	private void Awake() {
		animator = GetComponent<Animator>();
		// Length one keeps only the first hit on each line.
		hitData = new RaycastHit2D[1];
	}
	
	private bool Hit(Vector3 offset) {
		var st = start.position + offset;
		var ed = end.position + offset;
		var hitCount = Physics2D.LinecastNonAlloc(st, ed, hitData, targetFilter.value);
		Debug.DrawLine(st, ed);
		
		if (hitCount > 0 && weaponSource != null) {
			weaponSource.ApplyDamage(hitData[0].collider.gameObject, hitData[0].point, scale);
		}
		return hitCount > 0;
	}
	
	private void Strike() {
		bool hit = Hit(new Vector3(-radius, 0, 0));
		if (!hit) {
			Hit(new Vector3(radius, 0, 0));
		}
	}
	
	public void Thrust(bool once) {
		animator.SetBool("once", once);
		animator.SetTrigger("thrust");
	}
	
	public void Burrow() {
		wall.SetActive(false);
		animator.SetTrigger("burrow");
	}
	
	public void Harden() {
		wall.SetActive(true);
	}
}
