// An equip function that also undoes itself on unequip.
public interface IEquippable : IItemFunctionEquip, IItemFunctionUnequip {
}
