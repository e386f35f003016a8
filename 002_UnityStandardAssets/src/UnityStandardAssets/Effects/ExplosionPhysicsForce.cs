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

		/// <summary>
		/// Stopping here means each enable starts a fresh coroutine.
		/// </summary>
		void OnDisable ()
		{
			StopAllCoroutines ();
		}

		IEnumerator Explode()
		{
			yield return null;
		}
	}
}
