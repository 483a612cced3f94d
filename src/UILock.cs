// Unlock reveal: Unlock(id) marks an item newly unlocked; the UILock of a button with that id
// shows its unlock effect once and marks it opened. States are kept in SecurePrefs.
using UnityEngine;

public class UILock : MonoBehaviour
{
	public enum LockStatus { Locked, Unlocked, Opened }

	public GameObject unlockEffect;

	string _lockId;

	public string lockId {
		get { return _lockId; }
		set { _lockId = value; Reveal(); }
	}

	public static LockStatus CheckStatus(string lockId)
	{
		return (LockStatus)(int)SecurePrefs.GetInt(lockId, 0);
	}

	public static void Unlock(string lockId)
	{
		if (CheckStatus(lockId) == LockStatus.Locked) SecurePrefs.SetInt(lockId, (int)LockStatus.Unlocked);
	}

	void OnEnable()
	{
		Reveal();
	}

	void Reveal()
	{
		if (string.IsNullOrEmpty(_lockId) || CheckStatus(_lockId) != LockStatus.Unlocked) return;
		if (unlockEffect != null) unlockEffect.SetActive(true);
		SecurePrefs.SetInt(_lockId, (int)LockStatus.Opened);
	}
}
