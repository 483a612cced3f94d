// Own class of the publisher's SDK (issue 9), from its callers: the base of the SDK's screens.
using UnityEngine;

namespace Fentaza.Framework
{
	public class TTView : MonoBehaviour
	{
		protected virtual void Awake() { }
	}
}
