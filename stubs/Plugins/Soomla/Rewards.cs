// Stand-in for Soomla core: rewards, schedules, CoreEvents, SoomlaUtils (see README.md). No network: answers locally; reward state kept in PlayerPrefs.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla
{
	public class Schedule
	{
		public int ActivationLimit;
		public Schedule(int activationLimit) { ActivationLimit = activationLimit; }
		public static Schedule AnyTimeOnce() { return new Schedule(1); }
		public static Schedule AnyTimeUnLimited() { return new Schedule(0); }
		/// <summary>
		/// Only the activation count is weighed here; the real Soomla schedule also checks
		/// recurrence and time ranges.
		/// </summary>
		public bool Approve(int activationTimes) { return ActivationLimit < 1 || activationTimes < ActivationLimit; }
	}

	public static class CoreEvents
	{
		public static Action<Reward> OnRewardGiven;
	}

	public static class SoomlaUtils
	{
		public static void LogError(string tag, string message) { Debug.LogError(tag + " " + message); }
	}

	public abstract class Reward
	{
		public string ID;
		public string Name;
		public Schedule Schedule;
		protected Reward(string id, string name) { ID = id; Name = name; Schedule = Schedule.AnyTimeOnce(); }

		internal static int Get(string key, int def) { return PlayerPrefs.GetInt("soomla.reward." + key, def); }
		internal static void Set(string key, int v) { PlayerPrefs.SetInt("soomla.reward." + key, v); PlayerPrefs.Save(); }
		public int TimesGiven { get { return Get(ID + ".times", 0); } }
		public bool CanGive() { return Schedule.Approve(TimesGiven); }

		public bool Give()
		{
			if (!CanGive() || !giveInner()) return false;
			Set(ID + ".times", TimesGiven + 1);
			if (CoreEvents.OnRewardGiven != null) CoreEvents.OnRewardGiven(this);
			return true;
		}

		protected abstract bool giveInner();
		protected abstract bool takeInner();
	}

	public class SequenceReward : Reward
	{
		public List<Reward> Rewards;
		public SequenceReward(string id, string name, List<Reward> rewards) : base(id, name) { Rewards = rewards; }

		int LastIdx { get { return Get(ID + ".seq", -1); } set { Set(ID + ".seq", value); } }

		public bool ForceNextRewardToGive(Reward reward)
		{
			int i = Rewards.FindIndex(r => r.ID == reward.ID);
			if (i < 0) return false;
			LastIdx = i - 1;
			return true;
		}

		protected override bool giveInner()
		{
			int idx = LastIdx + 1;
			if (idx >= Rewards.Count || !Rewards[idx].Give()) return false;
			LastIdx = idx;
			return true;
		}

		protected override bool takeInner()
		{
			int idx = LastIdx;
			if (idx < 0) return false;
			LastIdx = idx - 1;
			return true;
		}
	}
}

namespace Soomla.Store
{
	public class VirtualItemReward : Reward
	{
		public string AssociatedItemId;
		public int Amount;
		public VirtualItemReward(string id, string name, string associatedItemId, int amount) : base(id, name) { AssociatedItemId = associatedItemId; Amount = amount; }
		public VirtualItemReward(string id, string name, string associatedItemId, int amount, Schedule schedule) : this(id, name, associatedItemId, amount) { Schedule = schedule; }

		protected override bool giveInner()
		{
			try { StoreInventory.GiveItem(AssociatedItemId, Amount); }
			catch (VirtualItemNotFoundException) { SoomlaUtils.LogError("SOOMLA VirtualItemReward", "(give) Couldn't find associated itemId: " + AssociatedItemId); return false; }
			return true;
		}

		protected override bool takeInner()
		{
			try { StoreInventory.TakeItem(AssociatedItemId, Amount); }
			catch (VirtualItemNotFoundException) { SoomlaUtils.LogError("SOOMLA VirtualItemReward", "(take) Couldn't find associated itemId: " + AssociatedItemId); return false; }
			return true;
		}
	}
}
