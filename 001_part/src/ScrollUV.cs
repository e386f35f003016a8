/*
 * Each frame, scrolls this object's main texture offset at the X and Y speeds.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ScrollUV : MonoBehaviour {
	public float scrollSpeed_X = 0.5f;
	public float scrollSpeed_Y = 0.5f;
	
	public void Update() {
		// Scaling by deltaTime makes speeds per second, so 0.5 shifts half a tile each second.
		GetComponent<Renderer>().material.mainTextureOffset += new Vector2(scrollSpeed_X, scrollSpeed_Y) * Time.deltaTime;
	}
}
