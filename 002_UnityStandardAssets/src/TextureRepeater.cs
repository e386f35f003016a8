/*
 * At Start, sets material tiling to the object's x and z scale divided by value, so scale 8 gives
 * 2 repeats.
 */
using UnityEngine;

public class TextureRepeater : MonoBehaviour {
    
    public float value = 4;
	void Start () {
        Vector2 tiling = GetComponent<Renderer>().material.mainTextureScale;
        tiling.x = transform.localScale.x/value;
        tiling.y = transform.localScale.z/ value;
        GetComponent<Renderer>().material.mainTextureScale = tiling;
    }
    
}
