/*
 * This quick-time event fills a meter in [0, 1] with taps while a per-frame coroutine drains it at
 * decay per second. The result is the meter level when the event ends. Start shows the UI,
 * attaches a click listener under it and starts the drain loop. End stops the loop, detaches and
 * destroys the listener, and recycles the UI. Both the taps and the loop push the level to the UI
 * through SendMessage, which tolerates a missing receiver.
 */
using UnityEngine;
using System.Collections;

public class MaxTapQTE : QTE {
	public GameObject qteUI;
	public float decay;
	public float increase;
	public bool endWhenFull;

	private UIEventListener listener;

	private GameObject _qteUI;
	private float tapCounter;

	IEnumerator routine;

	#region QTE Implementation
	protected override void OnStart()
	{
		_qteUI = UIController.Instance.Show (qteUI);

		BoxCollider col = _qteUI.GetComponentInChildren<BoxCollider> ();
		listener = col.gameObject.AddComponent<UIEventListener> ();
		listener.onClick += this.RegisterTap;


		tapCounter = 0;
		routine = Update ();
		Coroutiner.StartCoroutineDelegate (routine);
	}

	protected override void OnEnd()
	{
		if (routine != null) {
			Coroutiner.StopCoroutineDelegate (routine);
			routine = null;
		}

		listener.onClick -= this.RegisterTap;
		Object.Destroy (listener);

		if (_qteUI != null) {
			_qteUI.Recycle ();
		}

		// The result is the float level in [0, 1], not a pass or fail flag.
		result = tapCounter;
	}
	#endregion

	/// <summary>
	/// Clicks come from a listener added to the first BoxCollider under the shown UI.
	/// </summary>
	private void RegisterTap(GameObject go)
	{
		// Each tap raises the meter by increase, capped at 1. With increase 0.25, four taps from
		// empty fill it.
		tapCounter = Mathf.Clamp01 (tapCounter + increase);

		if (_qteUI != null) {
			_qteUI.SendMessage ("RegisterTap", tapCounter, SendMessageOptions.DontRequireReceiver);
		}

		if (endWhenFull && tapCounter >= 1) {
			EndQTE ();
		}
	}

	private IEnumerator Update()
	{
		while (true) {
			yield return new WaitForEndOfFrame ();

			// For example, decay 0.5 at 60 fps removes about 0.0083 per frame, so a full meter
			// empties in two seconds.
			tapCounter = Mathf.Clamp01 (tapCounter - decay * Time.deltaTime);

			if(_qteUI != null) {
				_qteUI.SendMessage ("UpdateCounter", tapCounter, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
