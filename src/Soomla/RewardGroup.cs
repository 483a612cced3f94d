/*
 * Extends the Soomla virtual-item reward so that one reward grants several store items, each with
 * its own amount held as SecureInt. The base class receives only the first item and amount,
 * giveInner walks the full lists, and takeInner refuses to revoke the reward.
 */
using Soomla;
using Soomla.Store;

namespace Soomla
{
    public class RewardGroup : VirtualItemReward
    {
        public string[] AssociatedItemIds;
        public global::SecureInt[] Amounts;

        /// <summary>
        /// Both arrays must be non-empty because index 0 feeds the base constructor, and amounts
        /// must be at least as long as associatedItemIds for giveInner.
        /// </summary>
        public RewardGroup(string rewardId, string name, string[] associatedItemIds, int[] amounts)
            : base(rewardId, name, associatedItemIds[0], amounts[0])
        {
            AssociatedItemIds = associatedItemIds;
            Amounts = new global::SecureInt[amounts.Length];
            for (int i = 0; i < amounts.Length; i++)
            {
                Amounts[i] = (global::SecureInt)amounts[i];
            }
        }

        public RewardGroup(string rewardId, string name,
                           string[] associatedItemIds, int[] amounts, Schedule schedule)
            : this(rewardId, name, associatedItemIds, amounts)
        {
            Schedule = schedule;
        }

        protected override bool giveInner()
        {
            try
            {
                for (int i = 0; i < AssociatedItemIds.Length; i++)
                {
                    // Items given before a missing id throws stay given; the method then logs and
                    // returns false.
                    StoreInventory.GiveItem(AssociatedItemIds[i], (int)Amounts[i]);
                }
            }
            catch (VirtualItemNotFoundException ex)
            {
                SoomlaUtils.LogError(TAG, "(give) Couldn't find associated itemId: " + AssociatedItemId);
                SoomlaUtils.LogError(TAG, ex.Message);
                return false;
            }

            return true;
        }

        protected override bool takeInner()
        {
            return false;
        }

        private static string TAG = "SOOMLA BWRewardGroup"; //used for Log messages
    }
}
