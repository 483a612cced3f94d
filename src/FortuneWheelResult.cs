/*
 * Holds one fortune wheel reward parsed from a key/value record. Each key is read with the
 * indexer, so a missing key throws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FortuneWheelResult
{
	public const string PREFIX = "reward_fortune_";

	public int id;
	public string name;
	public SecureString storeId;
	public float iconScale;
	public float iconOffsetX;
	public float iconOffsetY;
	public SecureInt count;
	public float weight;

	public string rewardId;

	public FortuneWheelResult(Dictionary<string, object> data)
	{
		id = Convert.ToInt32(data["id"]);
		name = (string)data["name"];
		// Plain values are assigned directly to the Secure fields, which relies on those types
		// accepting conversion from string and int.
		storeId = (string)data["store_id"];
		iconScale = (float)Convert.ToDouble(data["icon_scale"]);
		iconOffsetX = (float)Convert.ToDouble(data["icon_offset_x"]);
		iconOffsetY = (float)Convert.ToDouble(data["icon_offset_y"]);
		count = Convert.ToInt32(data["count"]);
		weight = (float)Convert.ToDouble(data["weight"]);

		// For id 7 the reward id becomes "reward_fortune_7".
		rewardId = PREFIX + id;
	}
}
