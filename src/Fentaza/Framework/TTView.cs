// A class of the publisher's SDK: the base of the SDK's screens.
using UnityEngine;

namespace Fentaza.Framework
{
	public class TTView : MonoBehaviour
	{
		protected virtual void Awake() { }
	}
}
