using UnityEngine;

public class TextureRepeater : MonoBehaviour {
    
    public float value = 4;
	void Start () {
        // Using material gives this renderer its own copy, so other objects keep their tiling.
        Vector2 means = GetComponent<Renderer>().material.mainTextureScale;
        // One repeat per value units of scale: localScale.x 8 with value 4 gives 2 repeats.
        means.x = transform.localScale.x/value;
        means.y = transform.localScale.z/ value;
        GetComponent<Renderer>().material.mainTextureScale = means;
    }
    
}
