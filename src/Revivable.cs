// Something on a character that a revive brings back (PlayerTarget); revivers call it on every such component.
public interface Revivable {
	void Revive();
}
