/*
 * Shifts each spawned object by a random amount in [xMin, xMax] horizontally and [yMin, yMax]
 * vertically, relative to the position the spawner gave it.
 */
using UnityEngine;

public class RandomPositionDecorator : SpawnDecorator {
    public float xMin;
    public float xMax;
    public float yMin;
    public float yMax;

    public override void Decorate(GameObject o) {
        Vector3 pos = o.transform.position;
        pos.x += Random.Range(xMin, xMax);
        pos.y += Random.Range(yMin, yMax);
        o.transform.position = pos;
    }
}
