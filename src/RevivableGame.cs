// A game mode whose player can be revived (BasicGame): Hades and the Hades blessing use it.
public interface RevivableGame {
	// Revives used in this run; the Hades price doubles with each.
	SecureInt reviveCounter { get; }
	void ForceRevive();
	void Revive();
}
