/*
 * Handles a goo projectile hit without weapon damage, since the base OnHit is not called. Striking
 * terrain places a goo pool at the projectile's x position; striking a player adds a two-second
 * Rootable that uses the pool as its effect.
 */
using UnityEngine;

public class GooProjectile : BasicProjectile {
    public GameObject gooPool;

    protected override void OnHit(GameObject o) {
        if(o.layer == LayerMask.NameToLayer("Terrain")) {
            GameObject goo = gooPool.Spawn();
            // Only x is copied, so the pool keeps the height it was spawned with.
            Vector3 pos = goo.transform.position;
            pos.x = transform.position.x;
            goo.transform.position = pos;
        }
        else if(o.layer == LayerMask.NameToLayer("Player")) { //dern curr
            Rootable root = o.AddComponent<Rootable>();
            root.duration = 2;
            root.effect = gooPool;
        }
    }
}
