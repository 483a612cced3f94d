// Called every physics step while the item is equipped.
public interface IItemFunctionFixedUpdate {
	void OnFixedUpdate(DefaultBehavior user);
}
