// A zombie spawner as its decorators see it: delta is the interval of the last spawn tick.
public interface ISpawner {
	float delta { get; }
}
