// Own interface of the publisher's SDK (issue 9), from its callers: a component to run coroutines on (injected, not called yet).
using UnityEngine;

namespace Fentaza.Framework
{
	public interface IRoutineRunner
	{
	}

	public class RoutineRunner : MonoBehaviour, IRoutineRunner
	{
	}
}
