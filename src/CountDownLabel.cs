// Label on the same object counting `duration` seconds down (unscaled time) as h:mm:ss.
using UnityEngine;

public class CountDownLabel : MonoBehaviour
{
	public float duration;

	UILabel label;

	void Awake()
	{
		label = GetComponent<UILabel>();
	}

	void Update()
	{
		duration = Mathf.Max(0, duration - Time.unscaledDeltaTime);
		int s = Mathf.CeilToInt(duration);
		label.text = string.Format("{0}:{1:00}:{2:00}", s / 3600, s / 60 % 60, s % 60);
	}
}
