/*
 * Replays a sprite animation every interval seconds while enabled.
 */
using UnityEngine;

public class SpriteAnimationLooper : MonoBehaviour
{
	public UISpriteAnimation spriteAnimation;
	public float interval;

	void OnEnable()
	{
		Play();
	}

	void Play()
	{
		spriteAnimation.Play();
		// Each Play schedules the next one, which keeps the loop going.
		CoroutineHelper.DoAfter(this, interval, Play);
	}
}
