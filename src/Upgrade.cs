// A character's upgrades: the level of each slot (PlayerDataManager) read in
// the character's UpgradeBundle.
public class Upgrade
{
	readonly PlayerCharacter pc;
	public readonly UpgradeBundle bundle;

	public Upgrade(PlayerCharacter pc, UpgradeBundle bundle)
	{
		this.pc = pc;
		this.bundle = bundle;
	}

	public int GetUpgradeLevel(int slot)
	{
		// Reads this character's stored levels on every call. The slot indexes them without a
		// check.
		return PlayerDataManager.Instance.GetUpgradeData(pc.id)[slot];
	}

	public float GetUpgrade(int slot)
	{
		return bundle.GetUpgrade(slot, GetUpgradeLevel(slot));
	}

	public void ApplyBonus(int slot, PlayerBehavior pb)
	{
		// The bundle equips the slot's bonus only when the stored level is at least bonusLevel;
		// below that, nothing happens.
		bundle.ApplyBonus(slot, GetUpgradeLevel(slot), pb);
	}

	public string GetBonusDescription(int slot)
	{
		return Localization.Get(bundle.slots[slot].bonusDescription);
	}

	public string GetUpgradeIcon(int slot)
	{
		return bundle.slots[slot].icon;
	}
}
