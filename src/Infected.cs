/*
 * Swaps the wearer's animator controller for the one skinMap holds under the player character's
 * id, and restores the saved controller on unequip.
 */
using System.Collections.Generic;
using UnityEngine;

public class Infected : IItemFunctionEquip, IItemFunctionUnequip, IEquippable {
	private RuntimeAnimatorController original;
	public Dictionary<int, RuntimeAnimatorController> skinMap;
	public Infected()
	{
		
	}
	public void OnEquip(DefaultBehavior user)
	{
		Animator animator = user.animator;
		original = animator.runtimeAnimatorController;
		
		// The user must be a PlayerBehavior whose character id is a key in skinMap; otherwise the
		// next line throws.
		PlayerBehavior pb = user as PlayerBehavior;
		animator.runtimeAnimatorController = skinMap[pb.pcData.id];
	}
	public void OnUnequip(DefaultBehavior user)
	{
		Animator animator = user.animator;
		animator.runtimeAnimatorController = original;
	}
}
