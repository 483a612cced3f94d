/*
 * Moves the horizontal spawn position of zombies that have a mortar or golden controller into
 * [xMin, xMax]. Every other spawned object keeps its position.
 */
using UnityEngine;

public class FleetingZombieChecker : SpawnDecorator {
    public float xMin;
    public float xMax;

    public override void Decorate(GameObject o) {
        ZombieMortarControl mortarControl = o.GetComponent<ZombieMortarControl>();
        ZombieGoldenController goldenController = o.GetComponent<ZombieGoldenController>();
        if (mortarControl != null || goldenController != null) {
            Vector3 pos = o.transform.position;
            if (pos.x < xMin)
                pos.x = xMin;
            else if (pos.x > xMax)
                pos.x = xMax;
            o.transform.position = pos;
        }
    }
}
