/*
 * At Start, logs every AudioListener found in the scene, one Console line per listener's
 * GameObject.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Findlisteners : MonoBehaviour {
	public void Start() {
		AudioListener[] listeners = UnityEngine.Object.FindObjectsOfType(typeof(AudioListener)) as AudioListener[];
		foreach (AudioListener listener in listeners) {
			// Passing the GameObject as context highlights it when the log entry is clicked.
			Debug.Log("Found: " + listener.gameObject, listener.gameObject);
		} 
	}
}
