// The prizes of the fortune wheel (fortune_wheel table) as Soomla rewards,
// by prize id; a prize can be won again and again.
using System.Collections.Generic;
using Soomla;
using Soomla.Store;

public static class FortuneWheelManager
{
	public static Dictionary<int, Reward> GetRewards()
	{
		var rewards = new Dictionary<int, Reward>();
		foreach (var row in SQLite.ExecuteQuery("SELECT * FROM fortune_wheel ORDER BY id", true))
		{
			FortuneWheelResult prize = new FortuneWheelResult(row);
			rewards.Add(prize.id, new VirtualItemReward(prize.rewardId, prize.name, prize.storeId, prize.count, Schedule.AnyTimeUnLimited()));
		}
		return rewards;
	}
}
