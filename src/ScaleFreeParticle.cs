using UnityEngine;

/// <summary>
/// Ensures that particles are rendered correctly in timescale modifications.
/// </summary>
public class ScaleFreeParticle : MonoBehaviour {
	private ParticleSystem particle;
	
	private void Awake() {
		particle = GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	private void Update() {
		if (Time.timeScale != 1f) {
			float simDelta = Time.deltaTime;
			float realDelta = Time.unscaledDeltaTime;
			float delta = realDelta - simDelta;
			particle.Simulate(delta, true, false);
		}
	}
}
