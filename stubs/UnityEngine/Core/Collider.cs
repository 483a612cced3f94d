// Stand-in for the Unity engine: the 3D Collider and BoxCollider (kept values only; NGUI widgets carry them) (see README.md).
namespace UnityEngine
{
	public class Collider : Component
	{
	}
	public class BoxCollider : Collider
	{
	}
}
