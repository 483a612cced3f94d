// Stand-in for the Unity engine: Collider2D, BoxCollider2D and CircleCollider2D, as axis-aligned boxes and circles (see README.md).
namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
		public Rigidbody2D attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody2D>(); } }
		/// <summary>
		/// Offset is scaled but not rotated by the transform, unlike Unity.
		/// </summary>
		internal Vector2 Center { get { return transform.position + Vector3.Scale(offset, transform.lossyScale); } }
		internal virtual bool Circle { get { return false; } }
		internal virtual Vector2 Half { get { return Vector2.zero; } }
		public Bounds bounds
		{
			get
			{
				Vector3 c = Center; c.z = transform.position.z;
				return new Bounds(c, Half * 2f);
			}
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		internal override Vector2 Half
		{
			get { Vector3 s = transform.lossyScale; return new Vector2(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y)) * 0.5f; }
		}
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
		internal override bool Circle { get { return true; } }
		internal float R { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
		internal override Vector2 Half { get { float r = R; return new Vector2(r, r); } }
	}
}
