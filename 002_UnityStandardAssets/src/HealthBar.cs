/*
 * Keeps a bar facing the camera, or unrotated when onlyX is set. It hides its object after
 * maxLifeTime seconds of scaled time from each enable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class HealthBar : MonoBehaviour {
	public bool onlyX;
	public float maxLifeTime = 1f;

	Transform mainCamera;
	Vector3 lookAt;
	Canvas barCanvas;

	void OnEnable () {
		mainCamera = GameObject.Find ("Main Camera").transform;
		StartCoroutine (healthSliderLifetime ());
	}
	void Update () {
		if (onlyX) {
			transform.rotation = Quaternion.identity;

		} else {
			// Time.deltaTime * 100 exceeds 1 on frames longer than 0.01 s, so the bar then snaps
			// to the camera rotation.
			transform.rotation = Quaternion.Slerp (transform.rotation, mainCamera.rotation, Time.deltaTime * 100);
		}
		
	}
	void OnDisable () {
		// Stops the lifetime count, so each enable starts a fresh one.
		StopAllCoroutines ();
	}
	IEnumerator healthSliderLifetime () {
		float lifetime = 0f;
		while (lifetime < maxLifeTime) {
			lifetime += Time.deltaTime;
			yield return 0;
		}
		gameObject.SetActive (false);
	}
}
