// Stand-in for the Unity engine: Plane (see README.md).
namespace UnityEngine
{
	public struct Plane
	{
		Vector3 n; float d;
		public Plane(Vector3 inNormal, Vector3 inPoint) { n = inNormal.normalized; d = -Vector3.Dot(n, inPoint); }
		public Vector3 normal { get { return n; } set { n = value; } }
		public float GetDistanceToPoint(Vector3 p) { return Vector3.Dot(n, p) + d; }
	}
}
