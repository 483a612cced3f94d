/// <summary>
/// Marks an item asset.
/// </summary>
public interface IItem {
}
