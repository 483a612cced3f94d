/// <summary>
/// An item function that gets the character unequipping the item.
/// </summary>
public interface IItemFunctionUnequip {
	void OnUnequip(DefaultBehavior user);
}
