// The golden zombie's mind: it never attacks and runs from the nearest player (FleetingZombieChecker keeps it on the stage).
public class ZombieGoldenController : GenericZombieControl {
	protected override void Decide() {
		// Not before it has risen from the ground.
		if (zombie.ready) {
			FleePlayer();
		}
	}
}
