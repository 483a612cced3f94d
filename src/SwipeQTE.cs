/*
 * This quick-time event counts direction changes of horizontal dragging. On start it shows the UI,
 * disables player control and adds a drag listener to the object tagged MainInput. On end it
 * removes and destroys that listener, re-enables control, recycles the UI and stores whether
 * enough swipes happened. Reaching the threshold ends the event early.
 */
using UnityEngine;

public class SwipeQTE : QTE {
	public GameObject qteUI;
	public int threshold;
	public float swipeThreshold;

	private UIEventListener listener;

	private GameObject _qteUI;

	private int swipeCounter = 0;
	private float sumDelta;
	private float lastSign;

	#region QTE implementation
	protected override void OnStart()
	{
		_qteUI = UIController.Instance.Show (qteUI);

        PlayerControl control = GameController.Instance.player.GetComponent<PlayerControl>();

        if (control != null)
            control.Disable();

		// QTE UI Special case without QTE root
		GameObject go = GameObject.FindGameObjectWithTag("MainInput");
		listener = go.AddComponent<UIEventListener> ();
		listener.onDrag += this.RegisterSwipe;

		swipeCounter = 0;
		sumDelta = 0;
	}

	protected override void OnEnd()
	{
		listener.onDrag -= this.RegisterSwipe;
		Object.Destroy (listener);

        PlayerControl control = GameController.Instance.player.GetComponent<PlayerControl>();

        if (control != null)
            control.Enable();

		if (_qteUI != null) {
			_qteUI.Recycle ();
		}

		result = swipeCounter >= threshold;
	}
	#endregion

	private void RegisterSwipe(GameObject go, Vector2 delta)
	{
		// The total is never reset when a swipe is counted, so a reversal must undo the earlier
		// movement first. With swipeThreshold 50, drags of +30 and +30 give 60 and count one
		// swipe. Counting the next one needs at least 110 more to the left, to reach -50.
		sumDelta += delta.x;
		float sign = Mathf.Sign (sumDelta);

		if (lastSign != sign && Mathf.Abs(sumDelta) >= swipeThreshold) {
			swipeCounter++;
			lastSign = sign;
		}

		if (swipeCounter >= threshold) {
			EndQTE ();
		}

		Debug.Log (lastSign + " " + sumDelta + " " + swipeCounter);
	}
}
