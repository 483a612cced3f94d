// Stand-in for the Unity engine: Physics2D queries and the plain 2D physics step (see README.md).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static partial class Physics2D
	{
		public const int DefaultRaycastLayers = -5, AllLayers = -1;
		const float Skin = 0.01f;
		public static Vector2 gravity = new Vector2(0f, -9.81f);
		static readonly int[] layerIgnore = new int[32];
		static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
		static Dictionary<(int, int), Pair> contacts = new Dictionary<(int, int), Pair>();
		class Pair { public Collider2D a, b; public bool trigger; }

		static (int, int) Key(Collider2D a, Collider2D b) { int x = a.GetInstanceID(), y = b.GetInstanceID(); return x < y ? (x, y) : (y, x); }
		public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore)
		{
			if (a == null || b == null) return;
			if (ignore) ignored.Add(Key(a, b)); else ignored.Remove(Key(a, b));
		}
		// The project's layer collision matrix.
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			if (ignore) { layerIgnore[layer1] |= 1 << layer2; layerIgnore[layer2] |= 1 << layer1; }
			else { layerIgnore[layer1] &= ~(1 << layer2); layerIgnore[layer2] &= ~(1 << layer1); }
		}

		// Enabled colliders of active objects in the scene, in creation order.
		static List<Collider2D> Live(int mask)
		{
			var r = new List<Collider2D>();
			foreach (var go in GameObject.all)
				if (!go.destroyed && (mask & (1 << go.layer)) != 0 && go.activeInHierarchy)
					foreach (var c in go.components)
						if (c is Collider2D col && !c.destroyed && col.enabled && (col.attachedRigidbody?.simulated ?? true)) r.Add(col);
			return r;
		}

		// Overlap of a collider with the box [min,max] (r = 0) or the circle at min (r > 0).
		internal static bool Overlap(Collider2D c, Vector2 min, Vector2 max, float r)
		{
			Vector2 cc = c.Center, h = c.Half;
			if (r > 0f)
			{
				if (c.Circle) return (cc - min).sqrMagnitude <= (h.x + r) * (h.x + r);
				Vector2 q = new Vector2(Mathf.Clamp(min.x, cc.x - h.x, cc.x + h.x), Mathf.Clamp(min.y, cc.y - h.y, cc.y + h.y));
				return (q - min).sqrMagnitude <= r * r;
			}
			Vector2 p = new Vector2(Mathf.Clamp(cc.x, min.x, max.x), Mathf.Clamp(cc.y, min.y, max.y));
			if (c.Circle) return (p - cc).sqrMagnitude <= h.x * h.x;
			return Mathf.Abs(p.x - cc.x) <= h.x && Mathf.Abs(p.y - cc.y) <= h.y;
		}
		static Collider2D[] OverlapAll(Vector2 a, Vector2 b, float r, int mask)
		{
			Vector2 min = r > 0f ? a : Vector2.Min(a, b), max = r > 0f ? a : Vector2.Max(a, b);
			return Live(mask).Where(c => Overlap(c, min, max, r)).ToArray();
		}
		static int Fill<T>(T[] found, T[] results) { int n = Math.Min(found.Length, results.Length); Array.Copy(found, results, n); return n; }

		public static Collider2D[] OverlapCircleAll(Vector2 p, float radius, int layerMask = DefaultRaycastLayers) { return OverlapAll(p, p, radius, layerMask); }
		public static int OverlapCircleNonAlloc(Vector2 p, float radius, Collider2D[] results, int layerMask = DefaultRaycastLayers) { return Fill(OverlapAll(p, p, radius, layerMask), results); }
		public static Collider2D[] OverlapAreaAll(Vector2 a, Vector2 b, int layerMask = DefaultRaycastLayers) { return OverlapAll(a, b, 0f, layerMask); }
		public static int OverlapAreaNonAlloc(Vector2 a, Vector2 b, Collider2D[] results, int layerMask = DefaultRaycastLayers) { return Fill(OverlapAll(a, b, 0f, layerMask), results); }

		// Where the ray o + u*t (|u| = 1, 0 <= t <= len) enters the collider; a ray starting inside hits at t = 0.
		static bool Ray(Collider2D c, Vector2 o, Vector2 u, float len, out float t, out Vector2 n)
		{
			Vector2 cc = c.Center, h = c.Half;
			t = 0f; n = -u;
			if (Overlap(c, o, o, 0f)) return true;
			if (c.Circle)
			{
				Vector2 d = o - cc;
				float b = Vector2.Dot(d, u), k = d.sqrMagnitude - h.x * h.x, disc = b * b - k;
				if (disc < 0f) return false;
				t = -b - Mathf.Sqrt(disc);
				n = (o + u * t - cc).normalized;
				return t >= 0f && t <= len;
			}
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			for (int i = 0; i < 2; i++)
			{
				if (Mathf.Abs(u[i]) < 1E-9f) { if (Mathf.Abs(o[i] - cc[i]) > h[i]) return false; continue; }
				float t1 = (cc[i] - h[i] - o[i]) / u[i], t2 = (cc[i] + h[i] - o[i]) / u[i];
				Vector2 axis = i == 0 ? Vector2.right : Vector2.up;
				Vector2 na = u[i] > 0f ? -axis : axis;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tmin) { tmin = t1; n = na; }
				tmax = Math.Min(tmax, t2);
			}
			t = tmin;
			return tmin <= tmax && tmin >= 0f && tmin <= len;
		}
		static RaycastHit2D[] Cast(Vector2 o, Vector2 dir, float len, int mask)
		{
			Vector2 u = dir.normalized;
			var hits = new List<RaycastHit2D>();
			foreach (var c in Live(mask))
				if (Ray(c, o, u, len, out float t, out Vector2 n))
					hits.Add(new RaycastHit2D { collider = c, point = o + u * t, normal = n, distance = t });
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return Fill(Cast(origin, direction, distance, layerMask), results); }
		public static int LinecastNonAlloc(Vector2 start, Vector2 end, RaycastHit2D[] results, int layerMask = DefaultRaycastLayers) { return Fill(Cast(start, end - start, (end - start).magnitude, layerMask), results); }

		// Contact of a with b: normal n from b to a, depth (< 0: apart), point p; da/db = how far each moved this step.
		static bool Touch(Collider2D a, Collider2D b, Vector2 da, Vector2 db, float skin, out Vector2 n, out float depth, out Vector2 p)
		{
			Vector2 ac = a.Center, bc = b.Center, ah = a.Half, bh = b.Half, d = ac - bc;
			if (a.Circle && b.Circle)
			{
				float m = d.magnitude;
				n = m > 0f ? d / m : Vector2.up; depth = ah.x + bh.x - m; p = bc + n * bh.x;
				return depth >= -skin;
			}
			if (a.Circle != b.Circle)
			{
				Vector2 cc = a.Circle ? ac : bc, bxc = a.Circle ? bc : ac, bxh = a.Circle ? bh : ah;
				float r = a.Circle ? ah.x : bh.x;
				Vector2 q = new Vector2(Mathf.Clamp(cc.x, bxc.x - bxh.x, bxc.x + bxh.x), Mathf.Clamp(cc.y, bxc.y - bxh.y, bxc.y + bxh.y)), e = cc - q;
				float m = e.magnitude;
				if (m > 0f)
				{
					n = a.Circle ? e / m : -e / m; depth = r - m; p = q;
					return depth >= -skin;
				}
			}
			float ox = ah.x + bh.x - Mathf.Abs(d.x), oy = ah.y + bh.y - Mathf.Abs(d.y);
			Vector2 pd = d - da + db;
			float pox = ah.x + bh.x - Mathf.Abs(pd.x), poy = ah.y + bh.y - Mathf.Abs(pd.y);
			bool vert = poy <= Skin && pox > Skin ? true : pox <= Skin && poy > Skin ? false : oy < ox;
			n = vert ? new Vector2(0f, d.y >= 0f ? 1f : -1f) : new Vector2(d.x >= 0f ? 1f : -1f, 0f);
			depth = vert ? oy : ox;
			p = new Vector2((Mathf.Max(ac.x - ah.x, bc.x - bh.x) + Mathf.Min(ac.x + ah.x, bc.x + bh.x)) / 2f, (Mathf.Max(ac.y - ah.y, bc.y - bh.y) + Mathf.Min(ac.y + ah.y, bc.y + bh.y)) / 2f);
			return ox >= -skin && oy >= -skin;
		}

		internal static void Reset() { contacts.Clear(); ignored.Clear(); Array.Clear(layerIgnore, 0, 32); gravity = new Vector2(0f, -9.81f); }

		// Called by the player loop once per fixed step, after FixedUpdate.
		internal static void Step(float deltaTime)
		{
			var cols = Live(AllLayers);
			var bodies = new List<Rigidbody2D>();
			foreach (var go in GameObject.all)
				if (!go.destroyed && go.activeInHierarchy)
					foreach (var c in go.components)
						if (c is Rigidbody2D rb && !c.destroyed && rb.simulated) bodies.Add(rb);
			var moved = new Dictionary<Rigidbody2D, Vector2>();
			foreach (var rb in bodies) { Vector2 p0 = rb.position; rb.Integrate(deltaTime, gravity); moved[rb] = rb.position - p0; }
			var now = new Dictionary<(int, int), Pair>();
			var rbs = cols.Select(c => c.attachedRigidbody).ToArray();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider2D a = cols[i], b = cols[j];
					Rigidbody2D ra = rbs[i], rb = rbs[j];
					bool trigger = a.isTrigger || b.isTrigger;
					if (ra == null && rb == null || ra == rb) continue;
					if (!trigger && !(ra != null && ra.Dynamic) && !(rb != null && rb.Dynamic)) continue;
					if ((layerIgnore[a.gameObject.layer & 31] & (1 << b.gameObject.layer)) != 0 || ignored.Contains(Key(a, b))) continue;
					Vector2 da = ra != null && moved.TryGetValue(ra, out var x) ? x : Vector2.zero, db = rb != null && moved.TryGetValue(rb, out var y) ? y : Vector2.zero;
					if (!Touch(a, b, da, db, trigger ? 0f : Skin, out Vector2 n, out float depth, out _)) continue;
					if (!trigger && depth > 0f)
					{
						bool ad = ra != null && ra.Dynamic, bd = rb != null && rb.Dynamic;
						// When both bodies are dynamic, neither is pushed, so they can stay
						// overlapped and only get messages, unlike Unity, whose solver separates
						// two dynamic bodies.
						if (ad && !bd) Push(ra, n, depth);
						else if (bd && !ad) Push(rb, -n, depth);
					}
					now[Key(a, b)] = new Pair { a = a, b = b, trigger = trigger };
				}
			var old = contacts;
			contacts = now;
			foreach (var e in now)
				Send(e.Value, old.ContainsKey(e.Key) ? "Stay2D" : "Enter2D");
			foreach (var e in old)
				if (!now.ContainsKey(e.Key)) Send(e.Value, "Exit2D");
		}
		/// <summary>
		/// Moves the body straight out by the depth and drops the part of the velocity that points
		/// into the other collider; mass, bounciness and friction play no part, unlike Unity's
		/// contact solver.
		/// </summary>
		static void Push(Rigidbody2D rb, Vector2 n, float depth)
		{
			rb.position += n * depth;
			float vn = Vector2.Dot(rb.velocity, n);
			if (vn < 0f) rb.velocity -= n * vn;
		}
		static void Send(Pair pr, string what)
		{
			Send(pr.a, pr.b, pr, what);
			Send(pr.b, pr.a, pr, what);
		}
		static void Send(Collider2D self, Collider2D other, Pair pr, string what)
		{
			if (!self || !self.gameObject.activeInHierarchy) return;
			object arg = other;
			if (!pr.trigger) arg = new Collision2D { collider = other };
			string name = (pr.trigger ? "OnTrigger" : "OnCollision") + what;
			var body = self.attachedRigidbody;
			self.gameObject.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
			if (body != null && body.gameObject != self.gameObject) body.gameObject.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
