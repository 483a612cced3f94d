// Stand-in for the Unity engine: Rigidbody2D, moved by the plain step in Physics2D.cs (see README.md).
namespace UnityEngine
{
	public enum ForceMode2D { Force = 0, Impulse = 1 }

	public sealed class Rigidbody2D : Component
	{
		float massF = 1f;
		internal Vector2 force, moveTo;
		internal float torque;
		internal bool moving;
		public Vector2 velocity { get; set; }
		public float angularVelocity { get; set; }
		public float gravityScale { get; set; } = 1f;
		public float mass { get { return massF; } set { massF = Mathf.Max(value, 0.0001f); } }
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool isKinematic { get; set; }
		public bool simulated { get; set; } = true;
		public bool fixedAngle { get; set; }
		public Vector2 position
		{
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}
		public float rotation { get { return transform.eulerAngles.z; } set { transform.rotation = Quaternion.Euler(0f, 0f, value); } }
		internal bool Dynamic { get { return simulated && !isKinematic; } }
		public void AddForce(Vector2 f, ForceMode2D mode)
		{
			if (mode == ForceMode2D.Impulse) velocity += f / massF; else force += f;
		}
		public void AddTorque(float t) { AddTorque(t, ForceMode2D.Force); }
		public void AddTorque(float t, ForceMode2D mode)
		{
			// In both modes torque is divided by mass here, also when integrated later, whereas
			// Unity divides by the body's rotational inertia, so spin rates differ from Unity's.
			if (mode == ForceMode2D.Impulse) angularVelocity += t / massF * Mathf.Rad2Deg; else torque += t;
		}

		internal void Integrate(float dt, Vector2 gravity)
		{
			if (moving) { position = moveTo; moving = false; }
			if (Dynamic)
			{
				velocity = (velocity + (gravity * gravityScale + force / massF) * dt) * (1f / (1f + dt * drag));
				position += velocity * dt;
				if (fixedAngle) angularVelocity = 0f;
				else
				{
					angularVelocity = (angularVelocity + torque / massF * Mathf.Rad2Deg * dt) * (1f / (1f + dt * angularDrag));
					if (angularVelocity != 0f) rotation += angularVelocity * dt;
				}
			}
			force = Vector2.zero; torque = 0f;
		}
	}
}
