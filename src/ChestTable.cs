/*
 * Weighted random picker over the chest_table rows of one chest. The constructor sums every row's
 * weight, and GetRandom walks the rows in order until the running sum passes a random value.
 */
using System;
using System.Collections.Generic;
using Randomize = UnityEngine.Random;

public class ChestTable {
	private class RowContent {
		public int chestId;
		public int relicId;
		public float weight;
		public RowContent(Dictionary<string, object> row)
		{
			chestId = Convert.ToInt32(row["chest_id"]);
			relicId = Convert.ToInt32(row["relic_id"]);
			weight = Convert.ToSingle(Convert.ToDouble(row["weight"]));
		}
	}
	private readonly List<RowContent> _table;
	private readonly float _totalWeight;
	public readonly int chestId;

	public ChestTable(List<Dictionary<string, object>> data)
	{
		_table = new List<RowContent>();
		foreach (var row in data) {
			var content = new RowContent(row);
			// This is overwritten for each row, so chestId ends as the last row's chest id, or
			// stays 0 for empty data.
			chestId = content.chestId;
			_table.Add(content);
			_totalWeight += content.weight;
		}
	}
	public int GetRandom()
	{
		// A range up to ten times the total, taken modulo the total, gives a value in [0, total).
		// Example: with weights 2, 3 and 5, a roll of 47.3 becomes 7.3; the running sums 2, 5 and
		// 10 then pick the third row.
		float rand = (Randomize.Range(0, _totalWeight * 10) % _totalWeight);
		float cumulative = 0;
		foreach (var row in _table) {
			cumulative += row.weight;
			if (rand < cumulative) {
				return row.relicId;
			}
		}
		// Reached when no row matched, for example when every weight is zero and the modulo yields
		// NaN.
		return _table[0].relicId;
	}
}
