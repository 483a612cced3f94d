/*
 * Dialog whose Enter takes the title and the message as its first two extra arguments, each cast
 * to string.
 */
using System;
using UnityEngine;

public class MessageDialog : BaseMenu
{
	public UILabel title;
	public UILabel message;

	public override void Enter(Action callback = null, params object[] o)
	{
		title.text = (string)o[0];
		message.text = (string)o[1];

		Enter(callback);
	}
}
