/*
 * Tap meter that shows a ratio on a slider and animates its counter label. Both tweens are built
 * once in Awake with auto-cleanup off, so each tap can replay them, and they are released in
 * OnDestroy.
 */
using UnityEngine;
using DaikonForge.Tween;

public class MaxTapUI : MonoBehaviour, IBackButtonResponder
{
	public GameObject responderObject { get { return gameObject; } }
	public int depth { get; set; }

	public UILabel counterLabel;
	public UISlider slider;
	public AudioClip tapSound;

	TweenShake tweenShake;
	Tween<Vector3> tweenScale;

	private void Awake()
	{
		// The shake starts from the label's position at Awake time, and ShakeLabel writes each
		// sampled position back to the label.
		tweenShake = TweenShake.Obtain().SetStartValue(counterLabel.transform.localPosition).SetShakeMagnitude(50).SetShakeSpeed(100).SetDuration(0.1f).SetAutoCleanup(false).OnExecute(ShakeLabel);
		tweenScale = counterLabel.transform.TweenScale().SetStartValue(new Vector3(0.1f, 0.1f, 1f)).SetEndValue(Vector3.one).SetDuration(0.1f).SetEasing(TweenEasingFunctions.EaseOutBack).SetAutoCleanup(false);
	}

	private void OnEnable()
	{
		UIController.Instance.RegisterResponder(this);
	}
	
	private void OnDisable()
	{
		UIController.Instance.RemoveResponder(this);
	}

	/// <summary>
	/// Registered as a responder, but a back press does nothing here.
	/// </summary>
	public void RespondToBackButton()
	{
	}

	private void OnDestroy()
	{
		tweenShake.Release();
		tweenShake = null;
		tweenScale.Release();
		tweenScale = null;
	}

	private void RegisterTap(float ratio)
	{
		slider.value = ratio;

		// Stop and Rewind before Play restart each tween from its start value, even while it is
		// still running.
		tweenShake.Stop().Rewind().Play();
		tweenScale.Stop().Rewind().Play();

		if(tapSound)
			tapSound.PlayOneShot(false);
	}

	private void UpdateCounter(float ratio)
	{
		slider.value = ratio;
	}

	private void ShakeLabel(Vector3 shake)
	{
		counterLabel.transform.localPosition = shake;
	}
}
