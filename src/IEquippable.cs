/// <summary>
/// An equip function that also undoes itself on unequip.
/// </summary>
public interface IEquippable : IItemFunctionEquip, IItemFunctionUnequip {
}
