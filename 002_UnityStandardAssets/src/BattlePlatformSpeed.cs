/*
 * Drives a platform's Animator speed and its dust and engine child objects from how fast the
 * object moves. OnEnable finds the Animator and the "MovingDust" and "Engine" children under
 * "BattlePlatform". Update measures speed every frame but applies it only when no 0.3 s cooldown
 * coroutine is running, so the visuals change at most about three times a second. With isStatic
 * set, the animator runs at a fixed coefficient and Update does nothing.
 */
using UnityEngine;
using System.Collections;

public class BattlePlatformSpeed : MonoBehaviour
{
    /// <summary>
    /// Multiplier from measured speed to animator speed; in static mode it is the animator speed
    /// itself.
    /// </summary>
    public float coefficient = 1f;

    public bool isStatic  = false;

    Transform battlePlatform;

    GameObject movingDust;
    GameObject engines;

    Animator animator;

    /// <summary>
    /// True while checkSpeedCooldown runs; it gates the visual updates in Update.
    /// </summary>
    bool csCooldown;

    float linearSpeed;

    Vector3 oneFrameAgo;

	void OnEnable() 
    {
        animator = GetComponent<Animator>();
        csCooldown = false;

        if (isStatic)
        {
            // Set once here, because Update skips all work for static platforms.
            animator.speed = coefficient;
        }

        battlePlatform = transform.FindChild("BattlePlatform");

        if (battlePlatform != null) 
        {
            // If several children share a name, the last one iterated wins.
            foreach (Transform child in battlePlatform) 
            {
                if (child.name == "MovingDust")
                {
                    movingDust = child.gameObject;
                }
                else if (child.name == "Engine")
                {
                    engines = child.gameObject;
                }
            }
        }   
	}

    void OnDisable()
    {
        StopAllCoroutines();
    }

    void Update()
    {
        if (!isStatic)
        {
            // Speed in units per second from the position change since last frame. The first frame
            // compares against a zero vector, so it can spike once. A frame with no time passing
            // (time scale 0) counts as standing still.
            linearSpeed = Time.deltaTime > 0f ? (transform.position - oneFrameAgo).magnitude / Time.deltaTime : 0f;

            oneFrameAgo = transform.position;
            // Speed is measured every frame so oneFrameAgo stays current, but applied only between
            // cooldowns. Example: at 2 units/s with coefficient 1.5 the animator plays at 3.
            if (!csCooldown)
            {
                if (animator != null)
                {
                    animator.speed = linearSpeed * coefficient;
                }

                if (movingDust != null)
                {
                    // Dust shows above 0.1 units/s; below that it is hidden only after disableDust
                    // waits 0.3 s, so short stops don't make it flicker.
                    if (linearSpeed > 0.1f)
                    {
                        // A delayed disable from an earlier slow moment is dropped.
                        StopCoroutine("disableDust");
                        movingDust.SetActive(true);
                    }
                    else if (movingDust.activeSelf)
                    {
                        // Started by name so that StopCoroutine("disableDust") above can cancel
                        // it, since a string stop only reaches coroutines started by string.
                        StartCoroutine("disableDust");
                    }
                }

                if (engines != null)
                {
                    // Engines switch on above 0.5 units/s and off at once below it, with no delay.
                    if (linearSpeed > 0.5f)
                    {
                        engines.SetActive(true);
                    }
                    else if (engines.activeSelf)
                    {
                        engines.SetActive(false);
                    }
                }

                StartCoroutine(checkSpeedCooldown()); 
            }
        }
    }

    /// <summary>
    /// Counts scaled frame time, so the 0.3 s gate lasts longer in slow motion.
    /// </summary>
    IEnumerator checkSpeedCooldown()
    {
        csCooldown = true;
        float stwaitTime = 0f;
        while (stwaitTime < 0.3f)
        {
            stwaitTime += Time.deltaTime;
            yield return 0;
        }
        csCooldown = false;
    }

    IEnumerator disableDust()
    {
        float stwaitTime = 0f;
        while (stwaitTime < 0.3f)
        {
            stwaitTime += Time.deltaTime;
            yield return 0;
        }
        movingDust.gameObject.SetActive(false);
    }
}
