/*
 * Scales each child particle system's start size and speed by multiplier, and its lifetime halfway
 * toward it (3 gives 2), then restarts it.
 */
using UnityEngine;


namespace UnityStandardAssets.Effects{
public class ParticleSystemMultiplier : MonoBehaviour {
	public float multiplier = 1f;

	// Use this for initialization
	void Start () {
		var systems = GetComponentsInChildren<ParticleSystem> ();
		foreach (var system in systems) {
			system.startSize *= multiplier;
			system.startSpeed *= multiplier;
			system.startLifetime *= Mathf.Lerp (multiplier, 1, 0.5f);
			system.Clear ();
			system.Play ();
		}
	}
}
}
