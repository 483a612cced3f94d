// Moves its object to a world position after a delay, eased by a DaikonForge easing function.
using UnityEngine;
using DaikonForge.Tween;

public class TweenContainer : MonoBehaviour
{
	Vector3 from, to;
	float delay, duration, elapsed;
	TweenEasingCallback easing;
	bool moving;

	public void MoveTo(Vector3 worldPos, float delay, float duration, TweenEasingCallback easing)
	{
		to = worldPos;
		this.delay = delay;
		this.duration = duration;
		this.easing = easing;
		elapsed = 0;
		moving = true;
	}

	void Update()
	{
		if (!moving) return;
		if (delay > 0) {
			delay -= Time.deltaTime;
			return;
		}
		if (elapsed == 0) from = transform.position;
		elapsed += Time.deltaTime;
		float t = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1;
		transform.position = from + (to - from) * easing(t);
		moving = t < 1;
	}
}
