/*
 * Keeps a hit combo alive on a countdown. Each AddCombo call raises the count and refills the
 * countdown, and Update drains it by frame time. When the countdown runs out, ClearCombo pays
 * coins through RecordMonitor and raises OnClear. The countdown gets shorter as the combo grows.
 */
using UnityEngine;
using System;

public class ComboManager : MonoBehaviour {
	public static ComboManager Instance;
	public float baseDecay;				// Time (sec) for combo to start decaying
	public float decayRate;				// Rate of speed change decay for each progressive level

	event Action<int> OnCombo;
	event Action<int> OnClear;
	public static void ForceDestroy(){
		Destroy(Instance);
		Instance = null;
	}

	public int combo{
		get{ return _combo; }
		private set{
			_combo = value;
			// The window is baseDecay times decayRate raised to combo−2, with the power floored at
			// 0. With baseDecay 3 and decayRate 0.9, combo 4 gives 3 × 0.81 = 2.43 s.
			_currentDecay = baseDecay * (Mathf.Pow (decayRate, ((combo <= 2)? 0 : (combo - 2))));
		}
	}

	private int _combo;
	private float _decay = 0f, _currentDecay = 0f;

	void Awake(){
		if (Instance == null) {
			Instance = this;
		} else {
			Debug.LogError ("More than one instance of " + GetType ());
		}
		combo = 0;
		_decay = 0;
	}

	void Update(){
		if (_decay > 0f) {
			_decay -= Time.deltaTime;
		} else if (combo > 0) {
			ClearCombo ();
		}
	}

	public float decayRatio{
		get{ return _decay / _currentDecay; }
	}

	void InvokeOnCombo(){
		if (OnCombo != null) {
			OnCombo (combo);
		}
	}

	void InvokeOnClear(int bonusCoin){
		if (OnClear != null) {
			OnClear (bonusCoin);
		}
	}

	public void ResetDecay(){
		_decay = _currentDecay;
	}

	public void AddCombo(){
		combo++;
		ResetDecay ();
		if (combo > 1)
			InvokeOnCombo ();
	}

	public void HalfCombo(){
		// This rounds down and leaves the running countdown alone. Combo 3 halves to 1, which
		// raises OnClear with no coins.
		combo = (int)(combo * 0.5f);
		if (combo > 1)
			InvokeOnCombo ();
		else
			InvokeOnClear (0);
	}

	public void ClearCombo(){
		int comboCoin = 0;
		if (combo > 1) {
			// This pays 3t² + 30t, where t is the combo divided by ten and floored. Combo 25 gives
			// t = 2 and 72 coins, and any combo under 10 pays nothing.
			comboCoin = (int)(Mathf.Pow (Mathf.Floor (combo * 0.1f), 2f) * 3f + Mathf.Floor (combo * 0.1f) * 30f);
			RecordMonitor.AddCoin (comboCoin);
		}
		combo = 0;
		_decay = 0f;
		InvokeOnClear (comboCoin);
	}

	public void AddListener(Action<int> onCombo, Action<int> onClear){
		OnCombo += onCombo;
		OnClear += onClear;
	}

	public void AddListener(Action<int> onCombo){
		OnCombo += onCombo;
	}

	public void RemoveListener(Action<int> onCombo, Action<int> onClear){
		OnCombo -= onCombo;
		OnClear -= onClear;
	}

	public void RemoveListener(Action<int> onCombo){
		OnCombo -= onCombo;
	}
}
