/*
 * Base class for spawner add-ons. Every hook is an empty virtual method, so a subclass overrides
 * only the lifecycle steps and per-object decoration it needs.
 */
using UnityEngine;

public abstract class SpawnDecorator : MonoBehaviour {
    public virtual void      Modify        (ISpawner s) {}
    public virtual void      Decorate      (GameObject o) { }
    public virtual void      StartSpawn    (ISpawner s) {}
    public virtual void      StopSpawn     () {  }
    public virtual void      Reset         (ISpawner s) {}
}
