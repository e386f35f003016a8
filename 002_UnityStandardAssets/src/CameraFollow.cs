using UnityEngine;
using System.Collections;

/// <summary>
/// Follows the player at a fixed height taken from PlayerSpawner, and briefly zooms in when a new
/// wave is announced.
/// </summary>
public class CameraFollow : MonoBehaviour {

    private float multiplier;
    
    private float startY;

    Transform target;
    Transform playerSpawner;

    Vector3 curPos;
    Vector3 newPos;

    Vector3 offset;
    Vector3 offsetStart = new Vector3(0f, 12f, -7.5f);
    Vector3 offsetTemp = new Vector3(0f, 8f, -5f);

    bool cooldown;

    void Awake()
    {
        playerSpawner = GameObject.Find("PlayerSpawner").transform;
    }

    void OnEnable()
    {
        offset = offsetStart;

        // The camera height stays locked to the spawner's Y, so the target's vertical movement is
        // ignored.
        startY = playerSpawner.position.y;

        // Subscribed here and unsubscribed in OnDisable so disabled cameras stop receiving wave
        // events.
        Director.displayNewWawe += NewWaweHandler;
    }

	// Update is called once per frame
	void Update () 
    {
        if (target != null)
        {
            curPos = new Vector3(target.position.x, startY, target.position.z);
            newPos = curPos + offset;
            transform.position = Vector3.Slerp(transform.position, 
                newPos, Time.deltaTime * 10f);
        }
        else if (!cooldown)
        {
            StartCoroutine(FindPlayer());
        }
	}

    IEnumerator FindPlayer()
    {
        cooldown = true;
        float pauseEndTime = Time.realtimeSinceStartup + 0.1f;

        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            yield return 0;
        }
        // With no player yet, the target stays null and the next frame searches again.
        GameObject player = GameObject.Find("Player");
        if (player != null) target = player.transform;
        cooldown = false;
    }

    void NewWaweHandler(float pauseTime, int waveNum)
    {
        StartCoroutine(CameraIn(pauseTime));
        Debug.Log("Camerain");
    }

    /// <summary>
    /// Splits the pause into thirds: zoom in, hold, zoom out. For example, a 3 s pause gives 1 s
    /// for each phase. A new wave arriving mid-run starts a second coroutine with its own timer,
    /// and both write offset.
    /// </summary>
    IEnumerator CameraIn(float cameraInTime)
    {
        float partTime = cameraInTime / 3f;
        float elapsedTime = 0f;

        while (elapsedTime < partTime)
        {
            offset = Vector3.Lerp(offsetStart, offsetTemp, elapsedTime / partTime);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        elapsedTime = 0f;

        while (elapsedTime < partTime)
        {
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        elapsedTime = 0f;

        while (elapsedTime < partTime)
        {
            offset = Vector3.Lerp(offsetTemp, offsetStart, elapsedTime / partTime);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
    }

    void OnDisable()
    {
        Director.displayNewWawe -= NewWaweHandler;
    }
}
