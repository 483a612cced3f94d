/// <summary>
/// Called every physics step while the item is equipped.
/// </summary>
public interface IItemFunctionFixedUpdate {
	void OnFixedUpdate(DefaultBehavior user);
}
