/*
 * This quick-time event is won by tapping alternately on the left and right halves of the screen.
 * On start it shows the optional UI, disables player control and subscribes to press events, taken
 * from the shown UI or, without one, from the object tagged MainInput. On end it unsubscribes,
 * re-enables control, recycles the UI and stores whether the threshold was reached. Reaching the
 * threshold ends the event early.
 */
using UnityEngine;

public class LeftRightTapQTE : QTE {
	public GameObject qteUI;
	public int threshold;

	private UIEventListener listener;

	private GameObject _qteUI;
	private int tapCounter;
	private float lastSign;

	#region QTE Implementation
	protected override void OnStart()
	{
		if (qteUI) {
			_qteUI = UIController.Instance.Show (qteUI);
		}

        PlayerControl control = GameController.Instance.player.GetComponent<PlayerControl>();

        if(control != null)
            control.Disable();

		if (_qteUI != null) {
			listener = _qteUI.GetComponentInChildren<UIEventListener> ();
			listener.onPress += this.RegisterTap;
		} else { // QTE UI Special case without QTE root
			GameObject go = GameObject.FindGameObjectWithTag("MainInput");
			listener = go.GetComponent<UIEventListener> ();
			listener.onPress += this.RegisterTap;
		}

		tapCounter = 0;
	}

	protected override void OnEnd()
	{
		listener.onPress -= this.RegisterTap;

        PlayerControl control = GameController.Instance.player.GetComponent<PlayerControl>();

        if (control != null)
            control.Enable();

		if (_qteUI != null) {
			_qteUI.Recycle ();
		}

		result = tapCounter >= threshold;
	}
	#endregion

	private void RegisterTap(GameObject go, bool isDown)
	{
		if (isDown) {
			Vector2 pos = UICamera.currentTouch.pos;
			// Gives -1 for a press left of screen centre and +1 otherwise, since Mathf.Sign
			// returns 1 for zero.
			float sign = Mathf.Sign (pos.x - Screen.width * 0.5f);

			// Only a change of side counts. Starting from lastSign 0, the sequence left, left,
			// right gives a count of 2.
			if (lastSign != sign) {
				tapCounter++;
			}
			lastSign = sign;

			if (tapCounter >= threshold) {
				EndQTE ();
			}
		}
	}
}
