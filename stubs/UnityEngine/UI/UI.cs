// Stand-in for the Unity engine: UnityEngine.UI.Button and UnityEngine.Events.UnityEvent (see README.md).
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public class UnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void RemoveListener(UnityAction call) { calls.Remove(call); }
		public void Invoke() { foreach (var call in calls.ToArray()) call(); }
	}
}

namespace UnityEngine.UI
{
	public class Button : MonoBehaviour
	{
		public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
		// The host's click (UICamera.Notify "OnClick") reaches the button as the event system's would.
		void OnClick() { onClick.Invoke(); }
	}
}
