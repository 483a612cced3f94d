/*
 * This serializable spawn entry's GetCount returns a value from minCount to maxCount inclusive.
 */
using UnityEngine;

[System.Serializable]
public class RandomElement {
	public float chance;
	public float weight;
	public int minCount;
	public int maxCount;
	
	public GameObject obj;
	
	public int GetCount()
	{
		// The int overload excludes the upper bound, so min 1 and max 3 give 1, 2 or 3.
		return	Random.Range (minCount, maxCount + 1);
	}
}
