/*
 * Half a second after each enable, activates target if it is inactive. The wait is measured in
 * real time, so a zero time scale doesn't stall it.
 */
using UnityEngine;
using System.Collections;

public class EnablePause : MonoBehaviour {

	public GameObject target;

	void OnEnable ()
	{
		StartCoroutine (EnableCour ());
	}

	IEnumerator EnableCour()
	{
		float pauseTime = Time.realtimeSinceStartup + 0.5f;
		while (Time.realtimeSinceStartup < pauseTime) 
		{
			yield return 0;
		}
		if(!target.activeSelf) 
		{
			target.SetActive(true);
		}
	}
}
