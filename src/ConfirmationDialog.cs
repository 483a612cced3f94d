// Yes/no dialog: (title, message, onYes, onNo), or with the gem top-up amounts (title, message, count, price, onYes, onNo).
using System;
using UnityEngine;

public class ConfirmationDialog : MessageDialog
{
	public UILabel count;
	public UILabel price;

	Action onYes, onNo;

	public override void Enter(Action callback = null, params object[] o)
	{
		if (o.Length >= 6) {
			if (count != null) count.text = (string)o[2];
			if (price != null) price.text = (string)o[3];
		}
		onYes = o[o.Length - 2] as Action;
		onNo = o[o.Length - 1] as Action;
		base.Enter(callback, o);
	}

	public void Yes()
	{
		Answer(onYes);
	}

	public void No()
	{
		Answer(onNo);
	}

	public override void RespondToBackButton()
	{
		No();
	}

	void Answer(Action answer)
	{
		onYes = onNo = null;
		Close();
		if (answer != null) answer();
	}
}
