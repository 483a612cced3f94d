/*
 * Builds the game's reward definitions and turns reward-given events into UI. InitializeReward
 * fills the static properties with a gem video reward, a seven-step daily sequence, one gem reward
 * per almanac entry and the fortune wheel rewards. It then registers OnRewardGiven with
 * CoreEvents. The properties stay null until InitializeReward runs, and it needs RelicManager,
 * ZombieManager and FortuneWheelManager data to be loaded first. OnRewardGiven maps daily ids to a
 * day number and shows other item rewards as a message.
 */
using UnityEngine;
using Soomla;
using Soomla.Store;
using System.Collections.Generic;
using System.Text;

public static class RewardManager
{
	public const string REWARD_GEM_VIDEO	= "reward_gem_video";
	public const string REWARD_DAILY		= "reward_daily";
	public const string REWARD_DAILY_1		= "reward_daily_1";
	public const string REWARD_DAILY_2		= "reward_daily_2";
	public const string REWARD_DAILY_3		= "reward_daily_3";
	public const string REWARD_DAILY_4		= "reward_daily_4";
	public const string REWARD_DAILY_5		= "reward_daily_5";
	public const string REWARD_DAILY_6		= "reward_daily_6";
	public const string REWARD_DAILY_7		= "reward_daily_7";

	private static Reward _watchVideoReward;
	public static Reward WatchVideoReward
	{
		get { return _watchVideoReward; }
		private set { _watchVideoReward = value; }
	}

	private static SequenceReward _dailyRewards;
	public static SequenceReward DailyRewards
	{
		get { return _dailyRewards; }
		private set { _dailyRewards = value; }
	}

	private static Dictionary<int, Reward> _almanacRewards;
	public static Dictionary<int, Reward> AlmanacRewards
	{
		get { return _almanacRewards; }
		private set { _almanacRewards = value; }
	}

	private static Dictionary<int, Reward> _wheelRewards;
	public static Dictionary<int, Reward> WheelRewards
	{
		get { return _wheelRewards; }
		private set { _wheelRewards = value; }
	}

	public static void InitializeReward()
	{
		// The video reward grants 1 gem each time under an unlimited schedule.
		WatchVideoReward = new VirtualItemReward(REWARD_GEM_VIDEO, "Gems Reward", "currency_gem", 1, Schedule.AnyTimeUnLimited());

		List<Reward> dailies = new List<Reward>();
		dailies.Add(new VirtualItemReward(REWARD_DAILY_1, "Day 1 Reward", "currency_coin", 2000, Schedule.AnyTimeUnLimited()));
		dailies.Add(new VirtualItemReward(REWARD_DAILY_2, "Day 2 Reward", "currency_gem", 2, Schedule.AnyTimeUnLimited()));
		dailies.Add(new VirtualItemReward(REWARD_DAILY_3, "Day 3 Reward", "currency_gem", 4, Schedule.AnyTimeUnLimited()));
		dailies.Add(new VirtualItemReward(REWARD_DAILY_4, "Day 4 Reward", "currency_gem", 6, Schedule.AnyTimeUnLimited()));
		dailies.Add(new VirtualItemReward(REWARD_DAILY_5, "Day 5 Reward", "currency_gem", 8, Schedule.AnyTimeUnLimited()));
		dailies.Add(new VirtualItemReward(REWARD_DAILY_6, "Day 6 Reward", "currency_gem", 10, Schedule.AnyTimeUnLimited()));
		// Day 7 grants one of the first chest's item, so RelicManager.chests must have at least
		// one entry or indexing throws.
		dailies.Add(new VirtualItemReward(REWARD_DAILY_7, "Day 7 Reward", RelicManager.chests[0].storeId, 1, Schedule.AnyTimeUnLimited()));
		DailyRewards = new SequenceReward(REWARD_DAILY, "Daily Rewards", dailies);
		// The sequence's schedule is set after construction, to the same unlimited schedule as its
		// steps.
		DailyRewards.Schedule = Schedule.AnyTimeUnLimited();

		AlmanacRewards = new Dictionary<int, Reward>();
		foreach (AlmanacReward alm in ZombieManager.GetAlmanacRewards())
			AlmanacRewards.Add(alm.id, new VirtualItemReward(alm.rewardId, string.Empty, "currency_gem", alm.reward, Schedule.AnyTimeOnce()));

		WheelRewards = FortuneWheelManager.GetRewards();

		// Plain assignment replaces any handler already stored in CoreEvents.OnRewardGiven rather
		// than adding to it.
		CoreEvents.OnRewardGiven = OnRewardGiven;
	}

	private static string GetRewardString(VirtualItemReward vir)
	{
		// For a single reward of amount 50, the text is "Received 50 " followed by the item's
		// store name. A group puts each amount and name on its own line after "Received ".
		StringBuilder builder = new StringBuilder("Received ");
		if (vir is RewardGroup)
		{
			RewardGroup rGroup = vir as RewardGroup;
			for (int i = 0; i < rGroup.AssociatedItemIds.Length; i++)
				builder.Append('\n').Append((int)rGroup.Amounts[i]).Append(' ').Append(StoreInfo.GetItemByItemId(rGroup.AssociatedItemIds[i]).Name);
		}
		else builder.Append(vir.Amount).Append(' ').Append(StoreInfo.GetItemByItemId(vir.AssociatedItemId).Name);

		return builder.ToString();
	}

	private static void OnRewardGiven(Reward reward)
	{
		// Daily ids are tested first, so daily steps open the bonus screen instead of the generic
		// message. Rewards that are neither a daily step nor a VirtualItemReward produce no UI.
		if (reward.ID.Equals(REWARD_DAILY_1))
			UIController.Instance.ShowDailyBonus(1);
		else if (reward.ID.Equals(REWARD_DAILY_2))
			UIController.Instance.ShowDailyBonus(2);
		else if (reward.ID.Equals(REWARD_DAILY_3))
			UIController.Instance.ShowDailyBonus(3);
		else if (reward.ID.Equals(REWARD_DAILY_4))
			UIController.Instance.ShowDailyBonus(4);
		else if (reward.ID.Equals(REWARD_DAILY_5))
			UIController.Instance.ShowDailyBonus(5);
		else if (reward.ID.Equals(REWARD_DAILY_6))
			UIController.Instance.ShowDailyBonus(6);
		else if (reward.ID.Equals(REWARD_DAILY_7))
			UIController.Instance.ShowDailyBonus(7);
		else if (reward is VirtualItemReward)
		{
			VirtualItemReward vir = reward as VirtualItemReward;
			UIController.Instance.ShowMessage(vir.Name, GetRewardString(vir));
		}
	}
}
