/*
 * Revives a player target by clearing death, re-including it and refilling health.
 */
using UnityEngine;

public class PlayerTarget : Targetable, Revivable {
	#region Revivable implementation
	public void Revive ()
	{
		isDead = false;
		behavior.Include();
		health = (SecureFloat) behavior.target.MaxHealth;
	}
	#endregion
}
