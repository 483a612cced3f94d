/*
 * Keeps a singleton on-screen log. Write appends a line to message and copies it into the attached
 * guiText. Update drops the oldest line every autoClearInterval seconds of unscaled time, so
 * clearing goes on while the game is paused.
 */
using UnityEngine;

public class DebugMessage : MonoBehaviour {
	static DebugMessage _instance;

	public float autoClearInterval;
	float _autoClearInterval;
	string message;

	void Start() {
		_instance = this;
		_autoClearInterval = autoClearInterval;
	}

	void Update() {
		if (autoClearInterval > 0) {
			if (!string.IsNullOrEmpty(message)) {
				if (_autoClearInterval > 0) {
					_autoClearInterval -= Time.unscaledDeltaTime;
				} else {
					ClearFirstLine();
					_autoClearInterval = autoClearInterval;
				}
			} else {
				_autoClearInterval = autoClearInterval;
			}
		}
	}

	public static void Write(string msg) {
		if (_instance != null) {
			// Each line is prefixed with a newline. After Write("a"), message is "\na": the first
			// ClearFirstLine removes only the empty leading line, and "a" goes on the next one.
			_instance.message += System.Environment.NewLine + msg;
			_instance.guiText.text = _instance.message;
		}
	}

	public static void ClearFirstLine() {
		if (_instance != null) {
			int index = _instance.message.IndexOf(System.Environment.NewLine);
			if (index >= 0) {
				_instance.message = _instance.message.Substring(index + System.Environment.NewLine.Length);
			} else {
				_instance.message = string.Empty;
			}
			_instance.guiText.text = _instance.message;
		}
	}

	public static void Clear() {
		if (_instance != null) {
			_instance.message = string.Empty;
			_instance.guiText.text = _instance.message;
		}
	}
}
