/*
 * Parameterless Strange signal; listeners receive no arguments when it is dispatched.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace Fentaza.Framework
{
	public class ShowAdsSignal : Signal
	{
	}
}
