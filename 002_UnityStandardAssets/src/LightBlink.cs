/*
 * Blinks the attached Light while the object is enabled: one coroutine waits blinkSpeed seconds,
 * sets lightOnIntensity, waits again, sets lightOffIntensity, then restarts itself.
 */
using UnityEngine;
using System.Collections;

public class LightBlink : MonoBehaviour 
{
	 private float blinkSpeed = 1;
	 private float lightOnIntensity = 1;
	 private float lightOffIntensity;
	 private bool courWork;
	 
	 void OnEnable () 
	 {
		StartCoroutine(blink());       
	 }
	 
	 void OnDisable ()
	 {
		StopAllCoroutines();
		courWork = false;
	 }
	 
	 IEnumerator blink ()
	 {
	 	// courWork stops a second blink loop from starting; OnDisable resets it because stopped
	 	// coroutines never reach the reset below.
	 	if(!courWork)
	  	{
	  		courWork=true;

			  	float waitTime = 0;
				while(waitTime < blinkSpeed)
				{
			  		waitTime += Time.deltaTime;
			  		yield return 0;
				}
				
				GetComponent<Light>().intensity = lightOnIntensity;
				
				waitTime = 0;
				while(waitTime < blinkSpeed)
				{
			  		waitTime += Time.deltaTime;
			  		yield return 0;
				}
			
				GetComponent<Light>().intensity = lightOffIntensity;
				
				courWork=false;
				StartCoroutine(blink());
			}
	 }
}
