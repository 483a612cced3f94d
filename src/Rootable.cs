/*
 * A buff that spawns a root effect and, if a QTE is set and not running, starts it so a successful
 * result ends the root early. A duplicate merges into the existing one: the longer duration and
 * QTE duration win, and a running QTE has its timer reset. Death also ends it.
 */
using UnityEngine;

public class Rootable : Buff {

	public GameObject effect;
	public QTE qte;

	private GameObject _effect;

	void Awake() {
		Rootable[] buffs = GetComponents<Rootable>();
		if (buffs.Length > 1) {
			foreach (Rootable temp in buffs) {
				if (temp == this) {
					Destroy(temp);
					continue;
				}
				temp.duration = Mathf.Max(duration, temp.duration);
				temp.Reset();

				if (temp.qte != null) {
					if (qte != null) {
						temp.qte.qteDuration = Mathf.Max(qte.qteDuration, temp.qte.qteDuration);
					}
					if (temp.qte.isStarted) {
						temp.qte.ResetDuration();
					}
				}
			}
		}
	}

	void OnDead() {
		Dispose();
	}

	protected override void ApplyOnStart() {
		_effect = effect.Spawn(transform.position);
		_effect.transform.parent = transform;
		if (qte != null && !qte.isStarted) {
			qte.StartQTE(Dispose);
		}
	}

	public override void Dispose() {
		_effect.Recycle();
		if (qte != null && qte.isStarted) {
			qte.ForceEndQTE();
		}
		base.Dispose();
	}

	private void Dispose(object result) {
		// The QTE passes a boxed bool; only true ends the root, and false leaves it in place.
		if ((bool) result) {
			Dispose();
		}
	}
}
