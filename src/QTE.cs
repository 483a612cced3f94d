using System;
using System.Collections;
using UnityEngine;

/*
 * 
 * QTE is left abstract to allow user to implement whatever they want to
 * 
 * */
public abstract class QTE {
	protected Action<object> callback;
	
	protected object result;

	public float qteDuration{ get; set; }		// Change to propery for convenience for some derived class
	float _qteDuration;

	IEnumerator countDown;

	public bool isStarted { get; private set; }

	private IEnumerator CountDown()
	{
		// The timer starts from qteDuration as it is when the countdown begins.
		ResetDuration ();
		while (_qteDuration > 0) {
			yield return null;
			_qteDuration -= Time.deltaTime;
		}

		// Cleared before EndQTE so ForceEndQTE does not stop the coroutine that is calling it.
		countDown = null;
		EndQTE ();
	}

	public void ResetDuration()
	{
		_qteDuration = qteDuration;
	}

	public void StartQTE(Action<object> callback)
	{
		this.callback = callback;
		// OnStart comes before the countdown, so a subclass can change qteDuration inside OnStart.
		OnStart ();

		// Set before the countdown, which ends the QTE at once when the duration is zero or less.
		isStarted = true;

		countDown = CountDown ();
		Coroutiner.StartCoroutineDelegate (countDown);
	}

	/// <summary>
	/// Ends the QTE without calling the callback; OnEnd still runs and sets the result.
	/// </summary>
	public void ForceEndQTE()
	{
		if (countDown != null) {
			Coroutiner.StopCoroutineDelegate (countDown);
		}

		OnEnd ();

		isStarted = false;
	}

	public void EndQTE()
	{
		ForceEndQTE ();

		if (callback != null) {
			callback (result);
		}
	}
	
	protected abstract void OnStart();
	protected abstract void OnEnd();
}
