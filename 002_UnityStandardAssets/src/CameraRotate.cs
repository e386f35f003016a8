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
        // With no player yet, the target stays null and the next frame searches again.
        GameObject player = GameObject.Find("Player");
        if (player != null) target = player.transform;
        cooldown = false;
    }
}
