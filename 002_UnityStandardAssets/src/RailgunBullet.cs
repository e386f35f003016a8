/*
 * Fires a short-lived beam. One frame after it is enabled, it raycasts along its forward axis and
 * sets the LineRenderer's end point. It then works through the hits nearest first, one per frame,
 * spawning an effect and applying damage at each. Meanwhile Shoot counts to maxLifeTime and then
 * recycles the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RailgunBullet : MonoBehaviour {
	public GameObject hitEffectPrefab;

	public float damage;
	public float maxHitCount;
	public float stopForce;
	public float maxHitDistance;

	float maxLifeTime = 0.1f;

	LineRenderer lr;
	Vector3 hitPosition;

	CharacterStats characterStats;
	HomingMissle homingMissle;
	
	void Start () {
		hitEffectPrefab.CreatePool (10);
	}

	void OnEnable() {
		StopAllCoroutines ();
		lr = GetComponent<LineRenderer> ();

		StartCoroutine (wait ());
	}

	void OnDisable() {
		StopAllCoroutines ();
	}

	/// <summary>
	/// The one-frame yield delays both coroutines. They then run side by side: hit steps through
	/// the hits while Shoot counts down.
	/// </summary>
	IEnumerator wait() {
		yield return 0;

		StartCoroutine (hit ());
		StartCoroutine (Shoot ());
	}

	IEnumerator Shoot() {
		float lifetime = 0;

		while (lifetime < maxLifeTime) {
			lifetime += Time.deltaTime;
			yield return 0;
		}

		gameObject.Recycle ();
	}
	
	IEnumerator hit() {
		RaycastHit[] hits = Physics.RaycastAll (transform.position, transform.forward, 1000);
		// RaycastAll gives no order, so the hits are sorted nearest first.
		System.Array.Sort (hits, (a, b) => a.distance.CompareTo (b.distance));
		RaycastHit rcHit = new RaycastHit ();
		if (hits.Length > 0)
			rcHit = hits [hits.Length - 1];
		
		// With too few hits, the beam is drawn at full maxHitDistance; otherwise it ends at the
		// farthest hit, which is the last hit after sorting.
		if (hits.Length == 0 || hits.Length < maxHitCount - 1)
			lr.SetPosition (1, new Vector3(0, 0, maxHitDistance));
		else
			lr.SetPosition (1, new Vector3(0, 0, rcHit.distance));
		int i = 0;
		while (i <= hits.Length - 1) {
			// This stops the loop at index maxHitCount - 1, so at most maxHitCount - 1 hits are
			// processed; with maxHitCount 3, only hits 0 and 1 are handled.
			if (i == maxHitCount - 1)
				break;
			
			try {
				rcHit = hits [i];

				Quaternion rotation = Quaternion.LookRotation (rcHit.normal);
				hitEffectPrefab.Spawn (rcHit.point, rotation);

				hitPosition = rcHit.point;
				// The lookup uses the root object, so a hit on any child collider damages the
				// character that owns it.
				characterStats = rcHit.collider.transform.root.GetComponent<CharacterStats> ();
			}
			catch {

			}

			if (characterStats != null)
				characterStats.TakeDamage (damage, hitPosition);
			
			yield return 0;
			i++;
		}
	}
}
