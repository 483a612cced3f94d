// Marks an item asset.
public interface IItem {
}
