/*
 * Gives a pooled dead body a timed life. Each enable turns on every child collider, then starts
 * two timers: one turns those colliders off after maxPhysicsLifeTime seconds, and the other
 * recycles the object after maxLifeTime seconds. Disabling stops both timers, so every reuse from
 * the pool starts them fresh.
 */
using UnityEngine;
using System.Collections;

public class DeadBodyLifetime : MonoBehaviour {

	public float maxPhysicsLifeTime = 1.5f;
	public float maxLifeTime = 3f;

	private Rigidbody rb;
	private Transform[] allChildren;

	void OnEnable()
	{
		setAlive ();
		StartCoroutine (lifeTime ());
		StartCoroutine (physicsLifeTime());
	}
	void OnDisable()
	{
	    StopAllCoroutines ();
	}
	void setAlive()
	{
		allChildren = GetComponentsInChildren<Transform>();
		rb = GetComponent<Rigidbody> ();
		foreach (Transform child in allChildren)
		{
			if (child.GetComponent<Collider> () != null) 
			{
				child.GetComponent<Collider> ().enabled = true;
				
			}
		}
		rb.isKinematic = true;
		// The rigidbody is left non-kinematic, so physics moves it while its colliders are on.
		rb.isKinematic = false;
	}

	IEnumerator physicsLifeTime()
	{
		float plifetime = 0f;
		while (plifetime < maxPhysicsLifeTime) 
		{
			plifetime += Time.deltaTime;
			yield return 0;
		}
		allChildren = GetComponentsInChildren<Transform>();
		foreach (Transform child in allChildren)
		{
			if (child.GetComponent<Collider>() != null) 
			{
				child.GetComponent<Collider>().enabled = false;			
			}
		}
	}

	IEnumerator lifeTime()
	{
		float lifetime = 0f;
		while (lifetime < maxLifeTime) 
		{
			lifetime += Time.deltaTime;
			yield return 0;
		}
		gameObject.Recycle();
	}
}
