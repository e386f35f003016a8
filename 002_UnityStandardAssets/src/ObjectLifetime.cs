/*
 * Gives an effect object a limited life. Each enable plays its sound when sounds are on and starts
 * a timer; with collapse set, the timer scales the object up over the first second and down over
 * the last. When time runs out, the object is deactivated or handed to Recycle.
 */
using UnityEngine;
using System.Collections;

public class ObjectLifetime : MonoBehaviour {
    
    public float maxLifeTime = 0.75f;

    public bool justDisablie;
    public bool collapse;

    public float startSize = 2f;

    private AudioSource audioEffect;

    private float collapseCoef;


    void Start()
    {
        audioEffect = GetComponent<AudioSource>();

    }
    void OnEnable()
    {
        StartCoroutine(lifeTime());

        audioEffect = GetComponent<AudioSource>();
        if (SoundHandler.enableSounds && audioEffect != null)
        {
            audioEffect.Play();
        }
    }
    void OnDisable()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Scaling starts only after the first yield. Both checks run in order, so where they overlap
    /// the shrink wins: with the default 0.75 s, lifetime &gt; -0.25 always holds, so scale is 2 ×
    /// (0.75 - lifetime), reaching about 0 at the end.
    /// </summary>
    IEnumerator lifeTime()
    {


        float lifetime = 0f;

        while (lifetime < maxLifeTime)
        {
            lifetime += Time.deltaTime;
            yield return 0;

            if (collapse && lifetime < 1f)
            {
                collapseCoef = lifetime;
                transform.localScale = new Vector3(startSize * collapseCoef, startSize * collapseCoef, startSize * collapseCoef);

            }

            if (collapse && lifetime > maxLifeTime - 1f)
            {
                collapseCoef = maxLifeTime - lifetime;
                transform.localScale = new Vector3(startSize * collapseCoef, startSize * collapseCoef, startSize * collapseCoef);
            }
            

        }

        if (justDisablie)
            gameObject.SetActive(false);
        else
            gameObject.Recycle();

    }
}
