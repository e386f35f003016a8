/*
 * Plays this hit effect's sound on enable when sounds are on, then recycles the object after
 * maxLifeTime seconds of frame time.
 */
using UnityEngine;
using System.Collections;

public class HitEffect : MonoBehaviour
{
	public float maxLifeTime;

	AudioSource audioEffect;

	// Use this for initialization
	void Start ()
	{	
		audioEffect = GetComponent<AudioSource>();
	}

	void OnEnable ()
	{
		StartCoroutine(Shoot());
		audioEffect = GetComponent<AudioSource>();
		if (SoundHandler.enableSounds && audioEffect != null) {
			audioEffect.Play();
		}
	}

	void OnDisable ()
	{
		StopAllCoroutines();
	}

	IEnumerator Shoot()
	{
		float lifetime = 0;
		// A maxLifeTime of zero or less skips the loop and recycles immediately.
		while(lifetime < maxLifeTime)
		{	
			lifetime += Time.deltaTime;
			yield return 0;
		}
			
		gameObject.Recycle();
	}
}
