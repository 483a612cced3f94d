/*
 * Shows floating UI popups at the object for hits, blocks, dodges and heals, each at a random x
 * offset with its tweens restarted. Damage and heal values are shown rounded to whole units and
 * scaled between minScale and maxScale by size; values under 1 show nothing.
 */
using UnityEngine;

public class DamageNumber : MonoBehaviour {

	public GameObject damageNumber;
	public GameObject critNumber;
	public GameObject healNumber;
	public GameObject dodgeIndicator;
	public GameObject blockIndicator;
	
	public float minX = -0.5f;
	public float maxX = 0.5f;

	public float minScale = 1;
	public float maxScale = 2;
	public float minValue = 20;
	public float maxValue = 400;

	private GameObject Show(GameObject template) {
		Vector3 position = transform.position
			+ new Vector3(Random.Range(minX, maxX), 0, 0);
		GameObject obj = UIController.Instance.ShowAndNormalize(template, position);
		// Each tween is reset before playing so it starts from its first frame.
		foreach (UITweener tween in obj.GetComponentsInChildren<UITweener>()) {
			tween.ResetToBeginning();
			tween.PlayForward();
		}
		return obj;
	}

	private GameObject ShowNumber(GameObject numberTemplate, string text) {
		GameObject obj = Show(numberTemplate);
		obj.GetComponentInChildren<UILabel>().text = text;
		return obj;
	}

	void OnHit(Targetable.Hit hit) {
		if (hit.damage < 1) {
			return;
		}

		if (damageNumber) {
			// With the defaults, 210 damage gives 1 + (190 / 380) * 1 = 1.5; 20 or less gives 1
			// and 400 or more gives 2.
			float scale = minScale + Mathf.Clamp01((hit.damage-minValue) / (maxValue-minValue))*(maxScale-minScale);
			GameObject obj = ShowNumber(damageNumber, hit.damage.ToString("0"));
			obj.transform.localScale = new Vector3(scale, scale, 1);
		}
	}

	void OnBlock(Targetable.Hit hit) {
		// A block still shows its damage number, if one is set, before the block indicator.
		OnHit(hit);
		if (blockIndicator) {
			Show(blockIndicator);
		}
	}

	void OnDodge() {
		if (dodgeIndicator) {
			Show(dodgeIndicator);
		}
	}
	
	void OnHeal(float amount) {
		if (amount < 1) {
			return;
		}

		if (healNumber) {
			float scale = minScale + Mathf.Clamp01((amount-minValue) / (maxValue-minValue))*(maxScale-minScale);
			GameObject obj = ShowNumber(healNumber, amount.ToString("0"));
			obj.transform.localScale = new Vector3(scale, scale, 1);
		}
	}
}
