/*
 * On equip, spawns each prefab in objToSpawn and keeps the instances; on unequip, recycles them.
 */
using UnityEngine;

public class SpawnOnEquip : IItemFunctionEquip, IItemFunctionUnequip, IEquippable {
	public GameObject[] objToSpawn;
	private GameObject[] spawnedObj;

	public SpawnOnEquip()
	{
		
	}
	public void OnEquip(DefaultBehavior user)
	{
		spawnedObj = new GameObject[objToSpawn.Length];
		for (int  i = 0; i < objToSpawn.Length; i++) {
			spawnedObj[i] = objToSpawn[i].Spawn();
		}
	}
	public void OnUnequip(DefaultBehavior user)
	{
		if (spawnedObj != null) {
			foreach (var obj in spawnedObj) {
				obj.Recycle();
			}
			// Cleared so that a second unequip finds null and recycles nothing.
			spawnedObj = null;
		}
	}
}
