/*
 * Sends the named message to target at the chosen lifecycle point, either to the target alone or
 * also to its children. No error is raised when no component receives it, and nothing is sent if
 * target is null.
 */
using UnityEngine;

/// <summary>
/// Sends a message when you want: whether on awake, start or destroy.
/// </summary>
[AddComponentMenu("Common/Send On")]
public class SendOn : MonoBehaviour {
	public enum Trigger {
		OnAwake,
		OnStart,
		OnDestroy
	}
	
	public Trigger trigger;
	public GameObject target;
	public string message;
	public bool includeChildren;
	
	private void Awake() {
		if (trigger == Trigger.OnAwake) Send();
	}
	
	private void Start() {
		if (trigger == Trigger.OnStart) Send();
	}
	
	private void OnDestroy() {
		if (trigger == Trigger.OnDestroy) Send();
	}
	
	private void Send() {
		if (target == null) return;
		if (includeChildren) {
			target.BroadcastMessage(message, SendMessageOptions.DontRequireReceiver);
		} else {
			target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		}
	}
}
