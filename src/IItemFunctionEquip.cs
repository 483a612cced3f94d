/// <summary>
/// An item function that gets the character equipping the item.
/// </summary>
public interface IItemFunctionEquip {
	void OnEquip(DefaultBehavior user);
}
