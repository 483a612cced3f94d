/// <summary>
/// Called every frame while the item is equipped.
/// </summary>
public interface IItemFunctionUpdate {
	void OnUpdate(DefaultBehavior user);
}
