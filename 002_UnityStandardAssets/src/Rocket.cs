/*
 * Moves the rocket forward by shellSpeed each physics step, starting one frame after it is
 * enabled. It explodes on any collision or trigger contact, or once maxLifeTime runs out. The
 * explosion damages each root object inside explosionRadius once, scaled down with distance, and
 * only if a raycast on layerMask reaches that root. The rocket then recycles itself. Only the
 * contact path spawns explosionEffect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Rocket : MonoBehaviour {

	public GameObject explosionEffect;

	public float shellSpeed;
	public float maxLifeTime = 3;
	public float damage;

	public float explosionPower;
	public float explosionRadius;

	Vector3 hitPoint;
	float travelledDistance;
	bool start;
	float lifetime;

	int layerMask = 769;

	void Start () {
		explosionEffect.CreatePool (5);
	}

	void OnEnable() {
		start = false;
		StartCoroutine (wait ());
	}

	void OnDisable() {
		StopAllCoroutines ();
	}

	IEnumerator wait() {
		yield return 0;

		start = true;

		StartCoroutine (missleFlight ());
	}

	IEnumerator missleFlight() {
		lifetime = 0;

		while (lifetime < maxLifeTime) {
			lifetime += Time.deltaTime;
			yield return 0;
		}

		explode ();
	}

	IEnumerator processExplosion() {
		// Clearing start halts the movement in FixedUpdate during the frame before the blast.
		start = false;
		yield return 0;
		
		explosionEffect.Spawn (transform.position, transform.rotation);
		explode ();
	}

	void FixedUpdate() {
		if (start) {
			travelledDistance += shellSpeed * Time.deltaTime;
			transform.position += transform.forward * (shellSpeed * Time.deltaTime);
		}
	}

	void explode() {
		Collider[] hitColliders = Physics.OverlapSphere(transform.position, explosionRadius);
		// Root instance IDs are recorded so that a character with several colliders in range is
		// damaged only once.
		List<int> hitRoots = new List<int>();
		foreach (var hitCollider in hitColliders) {
			bool sameRoot = false;
			int newInstanceID = 0;
			try {
				newInstanceID = hitCollider.transform.root.GetInstanceID();
			}
			catch {
				newInstanceID = 0;
			}

			if (hitCollider != null && hitRoots.Contains (newInstanceID))
				sameRoot = true;
			
			if (hitCollider != null && !sameRoot) {
				hitRoots.Add (newInstanceID);
				
				// Falloff is linear: with radius 10, a root 4 units away gets 1 - 0.4 = 0.6 of
				// damage. Anything past the radius is clamped to 0.
				float falloff = 1 - Vector3.Distance (hitCollider.transform.root.position, transform.position) / explosionRadius;
				falloff = Mathf.Max (0, falloff);

				Vector3 rootPosition = hitCollider.transform.root.position;

				Vector3 dir = hitCollider.transform.position - transform.position;

				RaycastHit hit;
				// Damage applies only if the first thing the ray hits on layerMask has the same
				// root position as the target, so a blocking object prevents damage.
				if (Physics.Raycast (transform.position, dir, out hit, Mathf.Infinity, layerMask) && hit.transform.root.position == rootPosition) {
					CharacterStats characterStats = hitCollider.transform.root.GetComponent<CharacterStats> ();
					if (characterStats != null) {
						characterStats.TakeDamage (damage * falloff, hit.point);
					}
				}
			}
		}

		hitRoots.Clear ();
		gameObject.Recycle ();
	}

	void OnCollisionEnter(Collision collision) {
		StartCoroutine (processExplosion ());
	}

	void OnTriggerEnter(Collider other) {
		StartCoroutine (processExplosion ());
	}
}
