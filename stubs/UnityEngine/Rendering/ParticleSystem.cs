// Stand-in for the Unity engine: ParticleSystem with a plain particle list (emit, move under gravity, age, die) (see README.md).
using System.Collections.Generic;

namespace UnityEngine
{
	[RequireComponent(typeof(ParticleSystemRenderer))]
	public sealed class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float lifetime { get; set; }
			public float size { get; set; }
			public Color32 color { get; set; }
			public uint randomSeed { get; set; }
		}

		internal static readonly HashSet<ParticleSystem> playing = new HashSet<ParticleSystem>();
		[System.NonSerialized] List<Particle> particles = new List<Particle>();
		/// <summary>
		/// Seeded with a fixed value, so each system emits the same sequence in every run; Unity
		/// picks a new random seed by default.
		/// </summary>
		[System.NonSerialized] System.Random rng = new System.Random(1);
		[System.NonSerialized] float emitDebt;
		public float startLifetime { get; set; } = 5f;
		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public float gravityModifier { get; set; }
		public int maxParticles { get; set; } = 1000;
		public float emissionRate { get; set; } = 10f;
		public bool enableEmission { get; set; } = true;
		public bool loop { get; set; } = true;
		public float duration { get; set; } = 5f;
		public float time { get; set; }
		public bool isPlaying { get; private set; }

		public void Play(bool withChildren) { isPlaying = true; playing.Add(this); Children(withChildren, p => p.Play(false)); }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { isPlaying = false; playing.Remove(this); Children(withChildren, p => p.Pause(false)); }
		public void Stop(bool withChildren) { isPlaying = false; time = 0f; Children(withChildren, p => p.Stop(false)); }
		public void Clear(bool withChildren) { particles.Clear(); Children(withChildren, p => p.Clear(false)); }
		void Children(bool withChildren, System.Action<ParticleSystem> a)
		{
			if (!withChildren) return;
			foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) a(p);
		}

		public void Emit(int count)
		{
			var up = transform.rotation * Vector3.up;
			for (int i = 0; i < count && particles.Count < maxParticles; i++)
			{
				float angle = (float)(rng.NextDouble() * 50.0 - 25.0);
				var dir = Quaternion.AngleAxis(angle, Vector3.forward) * up;
				// The new particle's color is left at its default, transparent black; Unity gives
				// it the system's start color, white unless changed.
				particles.Add(new Particle { position = transform.position, velocity = dir * startSpeed, lifetime = startLifetime, size = startSize, randomSeed = (uint)rng.Next() });
			}
		}
		public int GetParticles(Particle[] output)
		{
			int n = Mathf.Min(output.Length, particles.Count);
			particles.CopyTo(0, output, 0, n);
			return n;
		}
		public void SetParticles(Particle[] input, int size)
		{
			particles.Clear();
			for (int i = 0; i < size && i < input.Length; i++) particles.Add(input[i]);
		}

		// Moves the system on by t seconds (restart: from a cleared start); like Unity, it is paused afterwards.
		public void Simulate(float t, bool withChildren, bool restart)
		{
			if (restart) { particles.Clear(); time = 0f; emitDebt = 0f; }
			Advance(t, true);
			isPlaying = false; playing.Remove(this);
			Children(withChildren, p => p.Simulate(t, false, restart));
		}
		void Advance(float dt, bool emit)
		{
			var g = (Vector3)Physics2D.gravity * gravityModifier;
			for (int i = particles.Count - 1; i >= 0; i--)
			{
				var p = particles[i];
				p.lifetime -= dt;
				if (p.lifetime <= 0f) { particles.RemoveAt(i); continue; }
				p.velocity += g * dt;
				p.position += p.velocity * dt;
				particles[i] = p;
			}
			time += dt;
			if (emit && enableEmission && (loop || time <= duration))
			{
				emitDebt += emissionRate * dt;
				int n = (int)emitDebt;
				emitDebt -= n;
				Emit(n);
			}
			if (!loop && time > duration && particles.Count == 0) { isPlaying = false; playing.Remove(this); }
		}
		internal static void StepAll(float dt)
		{
			foreach (var p in new List<ParticleSystem>(playing))
				if (!Object.Alive(p)) playing.Remove(p);
				else if (p.gameObject.activeInHierarchy) p.Advance(dt, true);
		}
	}

	public sealed class ParticleSystemRenderer : Renderer
	{
		internal override Material DefaultMaterial() { return new Material(Shader.Find("Particles/Alpha Blended")) { name = "Default-Particle" }; }
	}
}
