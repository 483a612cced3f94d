/*
 * Wraps a clip array with play helpers that delegate to clip and array extension methods and
 * return the AudioSource used. It can optionally stop every clip when the object is disabled or
 * destroyed.
 */
using UnityEngine;

public class PlaySoundFromList : MonoBehaviour {
	public AudioClip[] soundList;

	public bool stopSoundOnDisable;
	public bool stopSoundOnDestroy;

	void OnDisable()
	{
		if (stopSoundOnDisable) {
			foreach (var sound in soundList) {
				sound.Stop ();
			}
		}
	}

	void OnDestroy()
	{
		if (stopSoundOnDestroy) {
			foreach (var sound in soundList) {
				sound.Stop ();
			}
		}
	}

	#region Play function
	/// <summary>
	/// An index outside soundList throws IndexOutOfRangeException.
	/// </summary>
	public AudioSource Play(int i)
	{
		return soundList [i].Play ();
	}

	public AudioSource PlayOneShot(int i)
	{
		return soundList [i].PlayOneShot ();
	}

	public AudioSource PlayRandom()
	{
		return soundList.Play ();
	}

	public AudioSource PlayOneShotRandom()
	{
		return soundList.PlayOneShot ();
	}

	public AudioSource[] PlayAll()
	{
		return soundList.PlayAll ();
	}

	public AudioSource[] PlayAllOneShot()
	{
		return soundList.PlayAllOneShot ();
	}
	#endregion
}
