/*
 * Each enable waits one frame, then gives every rigidbody within 10 × multiplier of this object
 * one impulse scaled by the same multiplier. The set ensures that a body with several colliders in
 * range is pushed only once.
 */
using UnityEngine;
using System.Collections;

namespace UnityStandardAssets.Effects
{
	public class ExplosionPhysicsForce : MonoBehaviour
	{
		public float explosionForce = 4f;

		void OnEnable ()
		{
			StartCoroutine (Explode());
		}

		void OnDisable ()
		{
			StopAllCoroutines ();
		}

		IEnumerator Explode()
		{
			yield return null;

			float multiplier = GetComponent<ParticleSystemMultiplier>().multiplier;
			float reach = 10 * multiplier;
			var pushed = new System.Collections.Generic.HashSet<Rigidbody>();
			foreach (Collider hit in Physics.OverlapSphere(transform.position, reach))
			{
				Rigidbody rb = hit.attachedRigidbody;
				if (rb != null && pushed.Add(rb))
					rb.AddExplosionForce(explosionForce * multiplier, transform.position, reach, 1f, ForceMode.Impulse);
			}
		}
	}
}
