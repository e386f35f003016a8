/*
 * Spawns an enemy with a muzzle flash at child points while spawning is on and spawn resource
 * remains. After each spawn it pauses for a cooldown of 60/spownRate seconds, during which the
 * object turns 90 degrees about Y. Director events switch spawning on and off. OnEnable refills
 * the resource from startSpownResource and resumes spawning.
 */
using UnityEngine;
using System.Collections;

public class SpownerMotherball : MonoBehaviour {

    public GameObject enemyPrefab;
    public GameObject flashPrefab;
    public float spownRate = 400;
    public int startSpownResource = 0;
	
	private int spownResource;
	private Transform barrelEndTransform;
    private Transform spownPointTransform;
    private bool spowning;
    private bool cooldown;
    private float angle;
    private float fromAngle;

    // Use this for initialization
    void Start () {
        // Expects child objects named BarrelEnd and SpownPoint.
        barrelEndTransform = transform.Find("BarrelEnd");
        spownPointTransform = transform.Find("SpownPoint");
        PlayerPrefs.SetInt("soundEffects", 1);
        PlayerPrefs.Save();
	}

	// Update is called once per frame
	void Update () {
        // One spawn per cooldown: the coroutine started below sets cooldown at once, so later
        // frames do nothing until it clears.
        if (spowning && !cooldown)
        {
            if (spownResource > 0)
            {
                flashPrefab.Spawn(barrelEndTransform.position, barrelEndTransform.rotation);
                enemyPrefab.Spawn(spownPointTransform.position, spownPointTransform.rotation);
                spownResource -= 1;
                StartCoroutine(WaitForCooldown());
            }
        }
    }

    public void StartSpown()
    {
        if (!spowning)
        {
            spowning = !spowning;
        }
    }

    public void StopSpown()
    {
        if (spowning)
        {
			spowning = !spowning;
        }
    }

    /// <summary>
    /// With spownRate 400, the cooldown is 60/400 = 0.15 s, so spownRate works as spawns per
    /// minute.
    /// </summary>
    IEnumerator WaitForCooldown()
    {
        cooldown = true;
        
        StartCoroutine(RotateAround());

        float cooldownTimePassed = 0f;
        while (cooldownTimePassed < (60/spownRate))
        {
            cooldownTimePassed += Time.deltaTime;
            yield return 0;
        }
        cooldown = false;
    }
    
    /// <summary>
    /// Waits 20/spownRate seconds, then turns 90 degrees over the next 20/spownRate. At 400 each
    /// phase is 0.05 s, so the turn ends inside the 0.15 s cooldown and turns don't overlap.
    /// </summary>
    IEnumerator RotateAround()
    {
        float passedTime = 0f;
        // Starting from the last angle makes successive turns add up, for example 0, 90, 180.
        fromAngle = angle;
        while (passedTime < (20/spownRate))
        {
            passedTime += Time.deltaTime;
            yield return 0;
        }
        passedTime = 0f;
        while (passedTime < (20/spownRate))
        {
            passedTime += Time.deltaTime;
            // t reaches 1 at the end of the second wait. LerpAngle clamps t, so an overshooting
            // last frame still lands exactly on fromAngle+90.
            angle = Mathf.LerpAngle(fromAngle, (fromAngle+90), passedTime*spownRate/20);
            transform.eulerAngles = new Vector3(0, angle, 0);
            yield return 0;
        }
    }

    void OnEnable()
    {
        StopAllCoroutines();
        spownResource = startSpownResource;
        // The angle bookkeeping restarts from the current Y rotation.
        angle = fromAngle = transform.rotation.eulerAngles.y;
        spowning = true;
        cooldown = false;
        Director.OnStartSpown += StartSpown;
        Director.OnStopSpown += StopSpown;
    }

    void OnDisable()
    {
        Director.OnStartSpown -= StartSpown;
        Director.OnStopSpown -= StopSpown;
        spowning = false;
		// Cleared so a re-enabled spawner can fire on its first frame.
		cooldown = false;
    }
}
