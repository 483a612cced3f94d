/*
 * Registers a gravity source on the wearer's transform with the configured offset, force, radius
 * and type filters. RemoveGravitySource removes it again using the same transform.
 */
using UnityEngine;

public class PickUpPuller : IItemFunctionEquip {
	public Vector3 offset;
	public float force;
	public float radius;
	public string[] filters;

	public PickUpPuller()
	{
		
	}
	public void OnEquip(DefaultBehavior user)
	{
		if (filters != null && filters.Length > 0) {
			System.Type[] filterType = new System.Type[filters.Length];
			for (int i = 0; i < filters.Length; i++) {
				// Type.GetType returns null for a name it cannot resolve, which leaves a null
				// entry in the array.
				filterType[i] = System.Type.GetType(filters[i]);
			}
			GravitySource.AddGravitySource(user.transform, offset, force, radius, filterType);
		} else {
			GravitySource.AddGravitySource(user.transform, offset, force, radius, new System.Type[0]);
		}
	}
}
