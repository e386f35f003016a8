/*
 * Drives wave-based enemy spawning and scoring. Update spawns at most one enemy per frame, taking
 * Spawner objects in round-robin order, while the live count and power stay under the wave's
 * limits. updateBattleState keeps running totals. Once the wave score meets its target,
 * setNextWave raises the limits and sets changeWavePause, which halts spawning until enemyCount
 * falls to zero. StartNextWave then clears the old spawners, places new ones at random Respawn
 * points and waits pauseTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Director : MonoBehaviour 
{

	private Text scoreText;
	private Text gameOverScoreText;

	private int waveNum = 0;
	public int startEnemyCount;
	public int startEnemyPower;
	public int startWaveScore;
	public float pauseTime;
	/// <summary>
	/// Growth factor for the wave score target after wave one: 1000 becomes 1200, then 1440.
	/// </summary>
	private float waveChangeCoef = 1.2f;
	private int maxEnemyCount;
	private int maxEnemyPower;
	private int enemyCount = 0;
	private int enemyPower = 0;
	private int gameScore = 0;
	private int waveScore = 0;
	private int maxWaveScore;
	private int startSp = 0, temp, randomIndex, spawnerNum;
	public int startEnemyTier = 1;
	private int enemyTier = 1;
	private int spawnPosCount = 1;
	private bool changeWavePause = false;
	private bool pause = false;

	private bool spawning = false;
	private bool nextWavePause = false;

	public int bossWaveEvery = 5;
	private PlayerSpawner playerSpawner;
	private GameObject enemyPrefab;
	private GameObject deadBodyPrefab;
	private CharacterStats characterStats;
	private List<int> spawnPosNumbers = new List<int>();
	private Transform targetSpownPosition;
	private Shooter[] shooters;
	private GameObject[] respawnPositions;
	private GameObject[] spawnersArray;
	private List<GameObject> waveSpowners = new List<GameObject>();

	public List<GameObject> spawners;

	public bool demoMode;

	public delegate void scoreChangeEvent(int scoreText);
	public static event scoreChangeEvent displayScore;

	public delegate void displayNewWaweEvent(float time, int waweNum);
	public static event displayNewWaweEvent displayNewWawe;

	#region spawn_event

	public delegate void startSpownAction();
	public static event startSpownAction OnStartSpown;

	public delegate void stopSpownAction();
	public static event stopSpownAction OnStopSpown;


	#endregion
	void Awake()
	{
		respawnPositions = GameObject.FindGameObjectsWithTag ("Respawn");
		// Needs an object named PlayerSpawner that has that component, or this line throws.
		playerSpawner = GameObject.Find ("PlayerSpawner").GetComponent<PlayerSpawner> (); 
	}

	void OnEnable()
	{
		
		playerSpawner.PlayerSpawn ();
		maxEnemyCount = startEnemyCount;
		maxEnemyPower = startEnemyPower;
		maxWaveScore = startWaveScore;
		enemyCount = 0;
		enemyPower = 0;
		StopAllCoroutines ();
		setNextWave ();
		StartNextWave ();
		spawning = false;
	}

	void Update()
	{
		if (enemyCount < maxEnemyCount && enemyPower <= maxEnemyPower && !changeWavePause && !pause && !spawning) 
		{
			StartCoroutine (Spawn ());
		}
			
		// This starts again every frame while the condition holds; the nextWavePause flag in
		// StartNextWave turns the repeats into no-ops.
		if (changeWavePause && enemyCount == 0) 
		{
			StartCoroutine(StartNextWave ());
		}

	}

	/// <summary>
	/// Uses the spawner at startSp and advances it with wraparound: with three spawners and startSp
	/// 2, it uses index 2 and leaves startSp at 0. The spawning flag stays true for one frame.
	/// </summary>
	IEnumerator Spawn()
	{
		spawning = true;
		int sp = startSp;
		if (sp >= spawnersArray.Length) 
		{
			sp = 0;
		}
		if (enemyCount < maxEnemyCount && enemyPower < maxEnemyPower && !changeWavePause) 
		{
				spawnersArray [sp].GetComponent<Spawner> ().SpawnEnemy ();
				sp++;
				if (sp >= spawnersArray.Length) 
				{
					sp = 0;
				}
				startSp = sp;
		}
		yield return 0;
		spawning = false;
	} 

	/// <summary>
	/// Each argument is a change added to its total. The score event fires only outside demo mode
	/// and only for a nonzero score.
	/// </summary>
	public void updateBattleState(int count, int power, int planScore, int score)
	{
		enemyCount += count;
		enemyPower += power;
		waveScore += planScore;
		gameScore += score;

		if (!demoMode && score != 0 && displayScore != null) 
		{
			displayScore (gameScore);
		}
		if (waveScore >= maxWaveScore) 
		{
			setNextWave ();
		}
	}

	/// <summary>
	/// Tier is startEnemyTier - 1 + round(waveNum^0.35), capped at 4: with startEnemyTier 1, waves
	/// 1 to 3 give 1 and wave 4 gives 2 (4^0.35 ≈ 1.62). Positions follow tier up to 3, count is
	/// startEnemyCount + waveNum up to 20, and power is startEnemyPower × waveNum^0.8, so 10
	/// becomes 17 at wave 2.
	/// </summary>
	void setNextWave()
	{
		changeWavePause = true; 
		waveNum += 1;  
		waveScore = 0;
		startSp = 0;
		enemyTier = Mathf.RoundToInt (Mathf.Pow (waveNum, 0.35f));
		enemyTier = startEnemyTier - 1 + enemyTier;

		if (enemyTier > 4) 
		{
			enemyTier = 4;
		}
		spawnPosCount = enemyTier;
		if (spawnPosCount > 3)
		{
			spawnPosCount = 3;
		}

		if (waveNum == 1) 
		{
			maxWaveScore = startWaveScore;
		} 
		else
		{
			maxWaveScore = Mathf.RoundToInt (maxWaveScore * waveChangeCoef);
		}
		maxEnemyCount = startEnemyCount + waveNum;
		if (maxEnemyCount > 20) 
		{
			maxEnemyCount = 20;
		}
		maxEnemyPower = Mathf.RoundToInt(startEnemyPower * Mathf.Pow(waveNum,0.8f));

		// This uses integer division: with bossWaveEvery 5, wave 5 allows one tier 5 enemy and a
		// 1200 target, and wave 10 allows two and 2400. The next wave scales from this target.
		if(waveNum % bossWaveEvery  == 0)
		{
			enemyTier = 5;
			maxEnemyCount = Mathf.RoundToInt (waveNum / bossWaveEvery);
			maxWaveScore = maxEnemyCount * 1200;
			spawnPosCount = 1;
			if (maxEnemyPower < 10) 
			{
				maxEnemyPower = 10;
			}
		}

		if (demoMode)
		{
			spawnPosCount = respawnPositions.Length;
			maxEnemyCount = startEnemyCount;
		}
		Debug.Log ("Next wave" + waveNum + "!   Max count is: " + maxEnemyCount + "   max power is: " + maxEnemyPower + "   enemy tier is: " + enemyTier + "   spawn position count is: " + spawnPosCount);
	}

	/// <summary>
	/// Only one run proceeds at a time. It clears the old spawners and pooled objects, starts
	/// placing the new ones, then waits pauseTime of scaled time before spawning may resume.
	/// </summary>
	IEnumerator StartNextWave()
	{
		if (!nextWavePause) 
		{
			nextWavePause = true;
			clearSpawners ();
			clearObjectPool ();
			StartCoroutine (reloadSpowners ());
			if(!demoMode)
			{
				displayNewWawe (pauseTime, waveNum);
			}
			float waitTime = 0f;
			while (waitTime < pauseTime) 
			{
				waitTime += Time.deltaTime;
				yield return 0;
			}
			changeWavePause = false;
			nextWavePause = false;
		}
	}

	public void DirectorPause()
	{
		// Stopping a wave pause mid-wait leaves nextWavePause set; DirectorContinue clears it.
		StopAllCoroutines ();
		clearSpawners ();
		clearObjectPool ();
		spawning = false;
		pause = true;
	}

	/// <summary>
	/// A pause that stopped the between-wave pause starts that wave again; otherwise the current
	/// wave's spawners are placed again.
	/// </summary>
	public void DirectorContinue()
	{
		nextWavePause = false;
		StartCoroutine (changeWavePause ? StartNextWave () : reloadSpowners ());
	}
		
	/// <summary>
	/// Refreshes spawnersArray, recycles every pooled copy of each spawner's enemy and the spawner
	/// itself, and zeroes the live totals.
	/// </summary>
	void clearSpawners()
	{
		spawnersArray = GameObject.FindGameObjectsWithTag ("Spawner");
		if (spawnersArray != null) 
		{
			foreach (GameObject spawner in spawnersArray) 
			{		
				enemyPrefab = spawner.GetComponent<Spawner> ().getEnemyPrefab ();
				ObjectPool.RecycleAll (enemyPrefab);
				enemyCount = 0;
				enemyPower = 0;
				spawner.Recycle ();
			}
		}
	}

	/// <summary>
	/// Destroys the pooled bullets, dead bodies and enemies of every prefab in spawners. Each enemy
	/// prefab needs a CharacterStats component.
	/// </summary>
	void clearObjectPool()
	{
		if (spawners != null) 
		{
			for (int i = 0; i < spawners.Count; i++) 
			{
				enemyPrefab = spawners [i].GetComponent<Spawner> ().getEnemyPrefab ();
				shooters = enemyPrefab.transform.GetComponentsInChildren<Shooter> ();
				if (shooters != null)
				{
					GameObject bullet = null;
					foreach (Shooter shooter in shooters) 
					{
						bullet = shooter.getBullet ();
						if(bullet != null)
						{
							ObjectPool.DestroyPooled (bullet);
						}
					}
				}
				shooters = new Shooter[0];
				characterStats = enemyPrefab.transform.GetComponent<CharacterStats> ();
				deadBodyPrefab = characterStats.getDeadBodyPrefab ();
				if (deadBodyPrefab != null) 
				{
					ObjectPool.DestroyPooled (deadBodyPrefab);
				}
				ObjectPool.DestroyPooled (enemyPrefab);
			}
		}
	}

	/// <summary>
	/// Keeps the spawner prefabs whose name contains the tier number and shuffles the Respawn
	/// indices with Fisher–Yates. It then puts a random matching spawner at each of the first
	/// spawnPosCount indices, one per frame, so no position repeats within a wave.
	/// </summary>
	IEnumerator reloadSpowners()
	{
		if (spawnPosNumbers != null) 
		{
			spawnPosNumbers.Clear ();
		}
		if (waveSpowners != null) 
		{
			waveSpowners.Clear ();
		}

		if (respawnPositions != null) 
		{
			for (int i = 0; i < respawnPositions.Length; i++) 
			{
				spawnPosNumbers.Add (i);
			}
		}
		if (spawners != null) 
		{
			for (int i = 0; i < spawners.Count; i++) 
			{
				if (spawners [i].name.Contains (enemyTier.ToString())) 
				{
					waveSpowners.Add (spawners [i]);
				}
			}
		}
		for (int i = 0; i < spawnPosNumbers.Count; i++) 
		{
			temp = spawnPosNumbers [i];
			randomIndex = Random.Range (i, spawnPosNumbers.Count);
			spawnPosNumbers [i] = spawnPosNumbers [randomIndex];
			spawnPosNumbers [randomIndex] = temp;
		}
		for (int i = 0; i < spawnPosCount; i++) 
		{
			targetSpownPosition = respawnPositions [spawnPosNumbers [i]].transform;
			spawnerNum = Random.Range (0, waveSpowners.Count);
			waveSpowners[spawnerNum].Spawn (targetSpownPosition.position, targetSpownPosition.rotation);
			yield return 0;
		}
		// Read again so that Spawn cycles through the spawners just placed.
		spawnersArray = GameObject.FindGameObjectsWithTag ("Spawner");
		pause = false;
	}
}
