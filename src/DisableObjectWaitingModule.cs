using UnityEngine;

public class DisableObjectWaitingModule : MonoBehaviour {
	public TutorialModule[] modulesToWait;
	public bool invert;
	private UIGrid grid;

	void Start() {
		grid = GetComponentInParent<UIGrid>();
	}

	void Update () {
		CheckModules();	
	}

	/// <summary>
	/// Same wait as the button version, but toggles the whole object and re-lays out a parent
	/// UIGrid so hidden entries leave no gap.
	/// </summary>
	void CheckModules() {
		foreach (var module in modulesToWait) {
			if (!module.IsDone) {
				NGUITools.SetActive(gameObject, invert);
				// Hidden, the object gets no Update, so the check goes on by Invoke.
				if (!invert) Invoke("CheckModules", 0f);

				if (grid != null) {
					grid.Reposition();
				}

				return;
			}
		}
		NGUITools.SetActive(gameObject, !invert);

		if (grid != null) {
			grid.Reposition();
		}

		Destroy(this);
	}

}
