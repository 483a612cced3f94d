// Called every frame while the item is equipped.
public interface IItemFunctionUpdate {
	void OnUpdate(DefaultBehavior user);
}
