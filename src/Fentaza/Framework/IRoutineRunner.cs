// An interface of the publisher's SDK: a component to run coroutines on (injected, not called yet).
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
