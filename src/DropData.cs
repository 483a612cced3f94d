/*
 * Picks drop entries from dropList. Inclusive mode rolls each entry against its own chance;
 * exclusive mode returns one entry chosen by weight, wrapped in a list.
 */
using UnityEngine;
using System.Collections.Generic;

public class DropData : ScriptableObject {
	public float totalWeight;
	public bool exclusive;
	public List<RandomElement> dropList;
	
	public List<RandomElement> GetInclusive() {
		List<RandomElement> returnList = new List<RandomElement>();
		foreach (RandomElement element in dropList) {
			if (Random.value < element.chance) {
				returnList.Add(element);
			}
		}
		return returnList;
	}

	public RandomElement GetExclusive() {
		// The roll lands in [0, totalWeight) and weights are summed in list order. With weights 2
		// and 3 and a roll of 2.4, the second entry is returned. A roll past the summed weights
		// returns null.
		float randNum = Random.Range(0f, totalWeight * 10) % totalWeight;
		float weightSum = 0;
		foreach (RandomElement element in dropList) {
			weightSum += element.weight;
			if (randNum < weightSum) {
				return element;
			}
			
		}
		return null;
	}

	public List<RandomElement> GetDrop() {
		if (exclusive) {
			List<RandomElement> returnList = new List<RandomElement>();
			returnList.Add(GetExclusive());
			return returnList;
		}
		return GetInclusive();
	}
}
