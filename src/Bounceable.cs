// Ground that reacts when a character bounces on it (GroundRiser); Bouncer calls it on landing.
public interface Bounceable {
	void Bounce();
}
