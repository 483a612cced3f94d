/*
 * Shows a message dialog whose text is the first Enter argument, which must be a string.
 */
using UnityEngine;

public class SimpleMessage : BaseMenu
{
	public UILabel label;

	public override void Enter(System.Action callback = null, params object[] o)
	{
		label.text = (string)o[0];

		Enter(callback);
	}
}
