/*
 * On each 2D collision this object enters, plays a one-shot through the same array extension used
 * by PlaySoundFromList.PlayOneShotRandom.
 */
using UnityEngine;

public class PlaySoundOnCollide : MonoBehaviour {
	public AudioClip[] sounds;

	void OnCollisionEnter2D(Collision2D col)
	{
		sounds.PlayOneShot ();
	}
}
