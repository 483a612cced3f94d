/*
 * Spawns the items dropData picks at the object's position on death, on destroy or both, as the
 * flags choose, optionally after delay seconds. Items with a PickUpParticle play one particle
 * effect carrying the whole count; others are spawned count times.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Common/Dropper")]
public class Dropper : MonoBehaviour {

	public bool onDead;
	public bool onDestroy;
	public float delay;
	public DropData dropData;

	private Vector3 dropPosition;

	void OnDestroy() {
		if (onDestroy) Drop();
	}

	void OnDead() {
		if (onDead) Drop();
	}

	void Drop() {
		// The position is captured now, so a delayed drop lands where the object was when it
		// dropped.
		dropPosition = transform.position;
		if (delay > 0) {
			// The wait runs on a lent pausable, so the drop still comes after this object is
			// disabled or destroyed.
			Pausable pausable = PauseManager.CreatePausableWTimescaled();
			pausable.StartCoroutine(CoSpawn(pausable));
		} else {
			Spawn();
		}
	}

	void Spawn() {
		foreach (RandomElement item in dropData.GetDrop()) {
			int count = item.GetCount();
			GameObject obj = item.obj;
			PickUpParticle particle = obj.GetComponent<PickUpParticle>();
			if (particle) {
				// The particle starts one unit above the drop point.
				PickUpParticle pc = particle.Spawn(dropPosition + Vector3.up);
				pc.planeRefs = StageDisplayManager.Instance.particlePlanes;
				pc.Play(count);
			} else {
				for (int i = 0; i < count; i++) {
					obj.Spawn(dropPosition);
				}
			}
		}
	}

	IEnumerator CoSpawn(Pausable pausable) {
		yield return new WaitForSeconds(delay);
		Spawn();
		// Returns the borrowed pausable once the drop is done.
		PauseManager.Recycle(pausable);
	}

}
