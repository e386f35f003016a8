using UnityEngine;
using System.Collections;

/// <summary>
/// Slowly orbits the player at one degree per second around the world Y axis.
/// </summary>
public class CameraRotate : MonoBehaviour
{
    bool cooldown;

    Transform target;

    void Awake()
    {
        cooldown = false;
    }

	// Update is called once per frame
	void Update () 
    {
        if (target != null)
        {
            cooldown = false;
            transform.RotateAround(target.transform.position, Vector3.up, -1f * Time.deltaTime);
        }
        else if (!cooldown)
        {
            StartCoroutine(FindPlayer());
        }
	}

    IEnumerator FindPlayer()
    {
        cooldown = true;
        float pauseEndTime = Time.realtimeSinceStartup + 0.3f;

        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            yield return 0;
        }
        target = GameObject.Find("Player").transform;
        cooldown = false;
    }
}
