using System.Collections;

using UnityEngine;

/// <summary>
/// Simple class to shut down the trail when spawned from the pool, to stop the trail
/// line drawing it's self across the map.
/// </summary>
public class TrailRendererHelper : MonoBehaviour
{
    /// <summary>
    /// A store for the trail renderer.
    /// </summary>
    protected TrailRenderer mTrail;
    /// <summary>
    /// A store for the original time to fade.
    /// </summary>
    protected float mTime;
    void Awake()
    {
        mTrail = gameObject.GetComponent<TrailRenderer>();
        // If there is none, then exit.
        if (null == mTrail) { return; }
        // Saved once, so every re-enable restores the time the trail had at Awake.
        mTime = mTrail.time;
    }

    /// <summary>
    /// Shut off the fade time when spawned
    /// </summary>
    void OnEnable()
    {
        if (null == mTrail) { return; }
        StartCoroutine(ResetTrails());
    }
    /// <summary>
    /// Give it some time to reset, then restore the original time.
    /// </summary>
    /// <returns></returns>
    IEnumerator ResetTrails()
    {
        // Zero time clears the old points, so the trail does not streak from where the pooled
        // object was before.
        mTrail.time = 0;
        yield return new WaitForEndOfFrame();
        mTrail.time = mTime;
    }
}
