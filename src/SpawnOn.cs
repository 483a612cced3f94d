using UnityEngine;

/// <summary>
/// Spawn a prefab when you want: whether on awake, start or destroy.
/// </summary>
[AddComponentMenu("Common/Spawn On")]
public class SpawnOn : MonoBehaviour {
	public enum Trigger {
		OnAwake,
		OnStart,
		OnDestroy
	}
	
	public Trigger trigger;
	public GameObject prefab;
	
	private void Awake() {
		if (trigger == Trigger.OnAwake) Spawn();
	}
	
	private void Start() {
		if (trigger == Trigger.OnStart) Spawn();
	}
	
	private void OnDestroy() {
		if (trigger == Trigger.OnDestroy) Spawn();
	}
	
	private void Spawn() {
		// Uses this object's position and rotation when the trigger fires; for OnDestroy that is
		// its last position.
		prefab.Spawn(transform.position, transform.rotation);
	}
}
