/*
 * Fills the story dialog's two labels from the first and second optional arguments, emptying any
 * that is missing, then runs the base menu's Enter.
 */
using System;
using UnityEngine;

public class StoryDialog : BaseMenu {
	public UILabel storyLabel;
	public UILabel descLabel;

	public override void Enter(Action callback = null, params object[] o) {
		if (o != null && o.Length > 0) {
			storyLabel.text = (string)o[0];
		} else {
			storyLabel.text = string.Empty;
		}
		if (o != null && o.Length > 1) {
			descLabel.text = (string)o[1];
		} else {
			descLabel.text = string.Empty;
		}

		base.Enter(callback);
	}	
}
