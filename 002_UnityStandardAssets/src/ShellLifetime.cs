/*
 * Recycles the shell after maxLifeTime and gives it a randomized relative impulse one frame after
 * it is enabled. Disabling zeroes its velocity, so a reused shell starts at rest.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShellLifetime : MonoBehaviour {

	public float maxLifeTime = 1f;

	Rigidbody rb;
	public float force = 0.2f;
	Vector3 dir;

	void OnEnable() {
		StartCoroutine (lifeTime ());
		rb = GetComponent<Rigidbody> ();

		// The x and y components are force scaled randomly by 0.8 to 1.2.
		dir = new Vector3 (force * Random.Range(0.8f, 1.2f), force * Random.Range(0.8f, 1.2f), force * Random.Range(0.1f, 0.1f));

		StartCoroutine (wait ());
	}

	void OnDisable() {
		StopAllCoroutines ();

		rb.velocity = Vector3.zero;
	}

	IEnumerator lifeTime() {
		float lifetime = 0;


		while (lifetime < maxLifeTime) {
			lifetime += Time.deltaTime;
			yield return 0;
		}

		gameObject.Recycle ();
	}

	IEnumerator wait() {
		yield return 0;
		
		rb.AddRelativeForce (dir, ForceMode.Impulse);
	}
}
