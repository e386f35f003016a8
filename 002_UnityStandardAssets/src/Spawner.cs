/*
 * Spawns pooled enemies at a spawn point, each with a muzzle flash at the barrel end, until a
 * resource count reset on enable runs out. Each spawn uses one unit and starts a cooldown
 * coroutine, which also turns the object to an angle that grows by 90 degrees per spawn. Enabling
 * sets up pools, resets state and subscribes to Director's start and stop events; disabling
 * unsubscribes.
 */
using System.Collections;
using UnityEngine;

public class Spawner : MonoBehaviour
{
	public GameObject enemyPrefab;
	public GameObject flashPrefab;
	/// <summary>
	/// Spawns per minute: the cooldown is 60 / spownRate seconds, so 200 gives 0.3 s.
	/// </summary>
	public float spownRate = 200f;
	public int startSpownResource;
	private int spownResource;
	private Transform barrelEndTransform;
	private Transform spownPointTransform;
	private bool spowning;
	private bool cooldown;
	private float angle;
	private int enemyPower;

	private void Start()
	{
		this.barrelEndTransform = this.transform.Find("BarrelEnd");
		this.spownPointTransform = this.transform.Find("SpownPoint");
	}

	private void Update()
	{
	}

	public GameObject getEnemyPrefab()
	{
		return this.enemyPrefab;
	}

	public void StartSpown()
	{
		if (!this.spowning)
		{
			// A random 0.1 to 0.2 s cooldown blocks SpawnEnemy just after starting.
			this.StartCoroutine(this.WaitForCooldown(UnityEngine.Random.Range(0.1f, 0.2f)));
			this.spowning = true;
		}
	}

	public void StopSpown()
	{
		if (this.spowning)
		{
			this.spowning = false;
		}
	}

	public void SpawnEnemy()
	{
		if (!this.cooldown && this.spownResource > 0)
		{
			this.flashPrefab.Spawn(this.barrelEndTransform.position, this.barrelEndTransform.rotation);
			this.enemyPrefab.Spawn(this.spownPointTransform.position, this.spownPointTransform.rotation);
			// The new angle takes effect when the cooldown below starts, e.g. 0 turns into 90
			// degrees.
			this.angle += 90f;
			this.spownResource--;
			this.StartCoroutine(this.WaitForCooldown(60f / this.spownRate));
		}
	}

	private IEnumerator WaitForCooldown(float coolDownTime)
	{
		this.cooldown = true;
		this.transform.eulerAngles = new Vector3(0f, this.angle, 0f);
		float cooldownTimePassed = 0f;
		while (cooldownTimePassed < coolDownTime)
		{
			cooldownTimePassed += Time.deltaTime;
			yield return 0;
		}
		this.cooldown = false;
	}

	private void OnEnable()
	{
		this.enemyPower = 0;
		CharacterStats characterStats = this.enemyPrefab.GetComponent<CharacterStats>();
		if (characterStats != null)
		{
			this.enemyPower = characterStats.power;
		}
		// Enemies with power 10 or more get a pool of 5 instead of 30.
		if (this.enemyPower >= 10)
		{
			this.enemyPrefab.CreatePool(5);
		}
		else
		{
			this.enemyPrefab.CreatePool(30);
		}
		this.flashPrefab.CreatePool(5);
		this.angle = this.transform.rotation.eulerAngles.y;
		// Stopping old coroutines before clearing cooldown stops a leftover cooldown from
		// resetting it later.
		this.StopAllCoroutines();
		this.spownResource = this.startSpownResource;
		this.spowning = true;
		this.cooldown = false;
		Director.OnStartSpown += this.StartSpown;
		Director.OnStopSpown += this.StopSpown;
	}

	private void OnDisable()
	{
		// Unsubscribing here keeps a later OnEnable from adding the handlers twice.
		Director.OnStartSpown -= this.StartSpown;
		Director.OnStopSpown -= this.StopSpown;
		this.spowning = false;
		this.cooldown = false;
	}
}
