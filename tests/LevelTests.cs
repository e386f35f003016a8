// The level's jobs and the rules they rest on, played through the example's scenes.
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

/// <summary>
/// Each test drives one or more scenes through Host frames and simulated input. It then checks the
/// objects, texts, PlayerPrefs values and log lines the game leaves, which the helpers below read
/// back by name.
/// </summary>
public class LevelTests : GameTest
{
	/// <summary>
	/// A dummy placed here sits in the line of fire when VerticalLook is pushed to 1, which the
	/// shooting tests rely on.
	/// </summary>
	static readonly Vector3 Ahead = new Vector3(0, 0, 6);
	static GameObject Player => GameObject.Find("Player");
	static CharacterStats Stats => Player.GetComponent<CharacterStats>();
	/// <summary>
	/// GM and Dir are two components of the same Director object.
	/// </summary>
	static GameManager GM => Find<GameManager>("Director");
	static Director Dir => Find<Director>("Director");
	static string Txt(string name) => Find<Text>(name).text;
	/// <summary>
	/// Reads the label inside the weapon's button; for weapon 1 it is ∞, not a number.
	/// </summary>
	static string Ammo(int n) => GameObject.Find("btnWeapon_" + n).GetComponentInChildren<Text>().text;
	/// <summary>
	/// Read from PlayerPrefs, so the checks see the count the game stored.
	/// </summary>
	static int Crystals => PlayerPrefs.GetInt("CrystalsCount");
	static Shooter Gun(int n) => Player.transform.Find("WeaponPlatform/Weapon_" + n).GetComponent<Shooter>();
	/// <summary>
	/// Names must match exactly, so spawned copies are counted under their "(Clone)" names.
	/// </summary>
	static int Count(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name);
	static void Stick(string axis, float v) => CrossPlatformInputManager.SetAxis(axis, v);

	/// <summary>
	/// TutorialShown at 1 keeps the tutorial screen away, as Screens shows it appears otherwise.
	/// Two frames pass before any check, and quiet pauses the Director so no wave interferes.
	/// </summary>
	static void Level(int n, int crystals = 0, bool quiet = false)
	{
		PlayerPrefs.SetInt("TutorialShown", 1);
		PlayerPrefs.SetInt("CrystalsCount", crystals);
		Host.Start(n);
		Host.Frame();
		Host.Frame();
		if (quiet) Dir.DirectorPause();
	}

	// An enemy that stands still: its Ai is switched off.
	static CharacterStats Dummy(int tier, Vector3 at)
	{
		// Tier n is index n − 1, so tier 1 is Scenes.Enemies[0].
		var e = Object.Instantiate(Scenes.Enemies[tier - 1], at, Quaternion.identity);
		e.GetComponent<Ai>().enabled = false;
		return e.GetComponent<CharacterStats>();
	}

	// The player brought from full health to 5%, which opens orbital support.
	static CharacterStats NearDeath(int crystals)
	{
		Level(1, crystals, quiet: true);
		var s = Stats;
		// 95 damage in all; Rule_OrbitalSupportOnceUntilRepaired uses the same 50-then-45 pair to
		// open the screen again.
		s.TakeDamage(50, Vector3.zero);
		s.TakeDamage(45, Vector3.zero);
		Assert.True(Shown("OrbitalSupportGameOverUI"));
		return s;
	}

	/// <summary>
	/// 10000 damage, dealt from one unit behind the target along −z.
	/// </summary>
	static void Kill(CharacterStats c) => c.TakeDamage(10000, c.transform.position + Vector3.back);

	static void Escape()
	{
		// The key must be released again, because Input.SetKey marks a key pressed only when it
		// was not already held; a second Escape without the release would not register.
		Host.SetKey(KeyCode.Escape, true);
		Host.Frame();
		Host.SetKey(KeyCode.Escape, false);
	}

	[Fact]
	public void Waves()
	{
		Level(2);
		// Wave 1 of level 2 is logged during Level's two frames: four enemies, power 10, tier 2
		// and two spawn points.
		Assert.True(Logged("Next wave1!   Max count is: 4   max power is: 10   enemy tier is: 2   spawn position count is: 2"));
		Host.Run(0.6f);
		// 0.6 s in, the wave banner shows 1 and is nearly opaque; by 1.4 s the camera has come
		// down below height 9.5.
		Assert.Equal("1", Txt("WaveNumberText"));
		Assert.True(Find<CanvasGroup>("WaveNumberImage").alpha > 0.9f);
		Host.Run(0.8f);
		Assert.True(GameObject.Find("Main Camera").transform.position.y < 9.5f);
		var spawners = GameObject.FindGameObjectsWithTag("Spawner");
		var points = GameObject.FindGameObjectsWithTag("Respawn");
		Assert.Equal(2, spawners.Length);
		Assert.All(spawners, s => Assert.StartsWith("Spawner_2", s.name));
		// Each of the two spawners, named from Spawner_2, stands exactly on a Respawn point.
		Assert.All(spawners, s => Assert.Contains(points, p => p.transform.position == s.transform.position));
		Host.Run(1.2f);
		// No enemy exists at 2.6 s, but by 3.3 s each spawner has one within 3 units.
		Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
		Host.Run(0.7f);
		var enemies = GameObject.FindGameObjectsWithTag("Enemy");
		Assert.All(spawners, s => Assert.Contains(enemies, e => Vector3.Distance(e.transform.position, s.transform.position) < 3));

		// Paused during the pause before a wave and continued: the wave still comes.
		Level(1, quiet: true);
		Dir.DirectorContinue();
		Host.Run(4);
		Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Enemy"));

		// The menu's demo: the player's sphere fights on its own, with no HUD.
		Host.Start(0);
		// Six seconds of scene 0: the player's Ai is on and its controller off, with four
		// spawners, enemies out, no HUD and no exception logged.
		Host.Run(6);
		Assert.True(Player.GetComponent<Ai>().enabled);
		Assert.False(Player.GetComponent<PlayerController>().enabled);
		Assert.Equal(4, GameObject.FindGameObjectsWithTag("Spawner").Length);
		Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Enemy"));
		Assert.False(Shown("GameUI"));
		Assert.False(Logged("Exception"));
	}

	[Fact]
	public void PlayerControl()
	{
		Level(1, quiet: true);
		// Fire released within the start delay: the weapon does not fire on its own later.
		Gun(1).haveStartCooldown = true;
		// One frame of full fire, then release; 0.5 s later no plasma bullet exists.
		Stick("VerticalLook", 1);
		Host.Frame();
		Stick("VerticalLook", 0);
		Host.Run(0.5f);
		Assert.Equal(0, Count("PlasmaBullet(Clone)"));
		Stick("Horizontal", 1);
		// One second at full Horizontal carries the player past x = 2.
		Host.Run(1);
		Assert.True(Player.transform.position.x > 2);
		Stick("Horizontal", 0);
		Stick("HorizontalLook", 0.5f);
		// At 0.5 on both look axes the aim turns diagonal, with x and z each near 0.707 for a 45°
		// direction, yet nothing fires; at 0.6 on both, bullets appear.
		Stick("VerticalLook", 0.5f);
		Host.Run(0.5f);
		var aim = Player.transform.Find("WeaponPlatform").forward;
		Assert.True(aim.x > 0.6f && aim.z > 0.6f);
		Assert.Equal(0, Count("PlasmaBullet(Clone)"));
		Stick("HorizontalLook", 0.6f);
		Stick("VerticalLook", 0.6f);
		Host.Run(0.5f);
		Assert.NotEqual(0, Count("PlasmaBullet(Clone)"));
		Assert.Equal("∞", Ammo(1));

		Stick("VerticalLook", 0);
		Stick("HorizontalLook", 0);
		Host.Frame();
		// After switching to weapon 6 and firing for 1.2 s, weapon 1 is inactive and weapon 6
		// shows fewer than 15 rounds.
		Find<ButtonsListener>("ButtonsListener").PlayerWeaponChange(6);
		Stick("VerticalLook", 1);
		Host.Run(1.2f);
		Assert.False(Gun(1).gameObject.activeSelf);
		Assert.True(int.Parse(Ammo(6)) < 15);
		// Eight more seconds of fire end with weapon 1 active again, weapon 6 inactive and its
		// button gone.
		Host.Run(8);
		Assert.True(Gun(1).gameObject.activeSelf);
		Assert.False(Gun(6).gameObject.activeSelf);
		Assert.False(Shown("btnWeapon_6"));
	}

	[Fact]
	public void Weapons()
	{
		Level(1, quiet: true);
		// Weapon 1 fans its one bullet evenly: it still flies straight at the target.
		Gun(1).chaoticSpread = false;
		bool flash = false;
		// The expected hit effect for each weapon, at index w − 1.
		string[] hits = { "HitSpark", "HitSpark", "Explosion", "HitSpark", "HitSpark", "LightningHit" };
		for (int w = 1; w <= 6; w++)
		{
			Stick("VerticalLook", 0);
			Host.Run(0.8f);
			Find<ButtonsListener>("ButtonsListener").PlayerWeaponChange(w);
			var target = Dummy(1, Ahead);
			bool Hurt() => target.currentHealth < target.maxHealth;
			Stick("VerticalLook", 1);
			// Fires for up to 60 frames until the target loses health. flash is set once any frame
			// holds both a muzzle flash and a shell.
			for (int i = 0; i < 60 && !Hurt(); i++, Host.Frame())
				flash |= Count("MuzzleFlash(Clone)") > 0 && Count("Shell(Clone)") > 0;
			Assert.True(Hurt(), "weapon " + w);
			Assert.True(Count(hits[w - 1] + "(Clone)") > 0, "hit effect " + w);
			// Removed so the next weapon's dummy is the only target.
			Object.Destroy(target.gameObject);
		}
		Assert.True(flash);

		// A bolt whose ray meets nothing within reach is drawn at full length.
		Stick("VerticalLook", -1);
		Dummy(1, new Vector3(0, 0, -20));
		float length = 0;
		for (int i = 0; i < 60; i++, Host.Frame())
			foreach (var bolt in Object.FindObjectsOfType<Lightning>())
				length = Mathf.Max(length, bolt.GetComponent<LineRenderer>().GetPosition(11).z);
		Assert.Equal(12, length);

		// A pooled bullet that flew before and hits at once, with checkHitDistance, deals no damage.
		Stick("VerticalLook", 0);
		// getBullet gives the pool's source object, and Spawn takes an instance from that pool.
		var plasma = Gun(1).getBullet();
		var bullet = plasma.Spawn(new Vector3(0, 0, -3), Quaternion.LookRotation(Vector3.back)).GetComponent<SlowBullet>();
		bullet.checkHitDistance = true;
		Host.Run(1.5f);
		Assert.False(bullet.gameObject.activeSelf);
		var near = Dummy(1, new Vector3(0, 0, -8));
		// After 1.5 s the bullet is inactive again, and the same object comes back out of the pool
		// placed on the dummy. 0.1 s later the dummy's health is still full.
		Assert.Same(bullet.gameObject, plasma.Spawn(near.transform.position, Quaternion.identity));
		Host.Run(0.1f);
		Assert.Equal(near.maxHealth, near.currentHealth);

		// The tier-3 robot's homing missile, launched beside the player and heading past it, turns and hits it.
		float health = Stats.currentHealth;
		// Enemies[2] is tier 3. The missile starts 6 units to the player's +x side with identity
		// rotation, facing +z past the player, and must still hurt the player within 2 s.
		Object.Instantiate(Scenes.Enemies[2].GetComponentInChildren<Shooter>().getBullet(), Player.transform.position + new Vector3(6, 0, 0), Quaternion.identity);
		Host.Run(2);
		Assert.True(Stats.currentHealth < health);
	}

	[Fact]
	public void Enemies()
	{
		Level(1, quiet: true);
		// Circling a target in range: the points lie on the ground around it...
		var circler = Object.Instantiate(Scenes.Enemies[0], new Vector3(0, 0, -8), Quaternion.identity);
		float side = 0;
		// Over 120 frames, some destination of the circler must lie more than 1 unit from z = 0.
		for (int i = 0; i < 120; i++, Host.Frame()) side = Mathf.Max(side, Mathf.Abs(circler.GetComponent<NavMeshAgent>().destination.z));
		Assert.True(side > 1);
		Object.Destroy(circler);
		// ...and near the unit itself once the target runs ahead beyond it (the second pick: the
		// first one sees a new target standing still).
		Stick("Horizontal", 1);
		var runner = Object.Instantiate(Scenes.Enemies[0], new Vector3(0, 0, -8), Quaternion.identity).GetComponent<NavMeshAgent>();
		var picks = new System.Collections.Generic.List<float>();
		Vector3 last = Vector3.zero;
		for (int i = 0; i < 80; i++, Host.Frame())
			if (runner.destination != last) picks.Add(Vector3.Distance(last = runner.destination, runner.transform.position));
		Assert.True(picks[1] < 3);
		Stick("Horizontal", 0);
		Object.Destroy(runner.gameObject);

		var chaser = Object.Instantiate(Scenes.Enemies[0], new Vector3(0, 0, -20), Quaternion.identity);
		Host.Run(8);
		// A chaser starting 20 units away closes within 12 in 8 s, and getHealth falls below 1.
		Assert.True(Vector3.Distance(chaser.transform.position, Player.transform.position) < 12);
		float health = Stats.getHealth();
		Assert.True(health < 1);
		Object.Destroy(chaser);

		var turret = Object.Instantiate(Scenes.Enemies[3], new Vector3(10, 0, 0), Quaternion.LookRotation(Vector3.right));
		Host.Run(4);
		// The turret, placed at x = 10 facing +x, turns to face −x and lowers the player's health
		// further.
		Assert.True(turret.transform.forward.x < -0.9f);
		Assert.True(Stats.getHealth() < health);
		Object.Destroy(turret);

		var boss = Object.Instantiate(Scenes.Enemies[4], new Vector3(-12, 0, -12), Quaternion.Euler(0, 45, 0));
		Host.Frame();
		Host.Frame();
		Assert.Equal(1, Count("Enemy_1(Clone)"));
		Host.Run(3.1f);
		// There is one Enemy_1 clone two frames after the boss appears and a second by 3.1 s
		// later; its yaw then reads 45 + 90 = 135, checked within a degree.
		Assert.Equal(2, Count("Enemy_1(Clone)"));
		// The boss turns a quarter after a spawn, from where it was placed.
		Assert.InRange(boss.transform.eulerAngles.y, 134, 136);
	}

	[Fact]
	public void DeathScoreLoot()
	{
		Level(1, quiet: true);
		var e = Dummy(3, Ahead);
		Stick("VerticalLook", 1);
		Host.Run(2);
		// Two seconds of fire kill a tier-3 dummy, giving a score of 300 and leaving a dead robot
		// body and a death explosion.
		Assert.True(e.currentHealth <= 0);
		Assert.Equal("300", Txt("ScoreText"));
		Assert.NotEqual(0, Count("DeadBody_Robot(Clone)"));
		Assert.NotEqual(0, Count("DeathExplosion(Clone)"));
		Stick("VerticalLook", 0);

		var s = Stats;
		s.TakeDamage(50, Vector3.zero);
		// Range(2, 5) covers weapons 2 to 6, stored at index n − 2.
		int[] ammo = Enumerable.Range(2, 5).Select(n => Gun(n).getAmmo()).ToArray();
		// Every pickup is spawned on the player after 50 damage. 0.2 s later none remain, health
		// is 0.75, each weapon has gained its bonusAmmo, the force field is on and the crystal
		// count has gone from 0 to 1 in PlayerPrefs and on screen.
		foreach (var pickup in Scenes.Pickups) pickup.Spawn(Player.transform.position, Quaternion.identity);
		Host.Run(0.2f);
		Assert.Empty(Object.FindObjectsOfType<Bonus>());
		Assert.Equal(0.75f, s.getHealth());
		for (int n = 2; n <= 6; n++) Assert.Equal(ammo[n - 2] + Gun(n).bonusAmmo, Gun(n).getAmmo());
		Assert.True(Player.transform.Find("ForceField").gameObject.activeSelf);
		Assert.Equal(1, Crystals);
		Assert.Equal("1", Txt("CrystalCoutText"));
	}

	[Fact]
	public void OrbitalSupport()
	{
		// With 2 crystals, Repair refills health for one and the ammo pack gives weapon 3 its
		// bonusAmmo for the other. A third purchase at 0 opens the ad offer and leaves 0.
		var s = NearDeath(2);
		GM.Repair();
		Assert.Equal(1f, s.getHealth());
		Assert.Equal(1, Crystals);
		Assert.False(Shown("OrbitalSupportGameOverUI"));
		Assert.True(Find<Canvas>("GameUI").enabled);
		int ammo = Gun(3).getAmmo();
		GM.RecieveAmmoPack();
		Assert.Equal(ammo + Gun(3).bonusAmmo, Gun(3).getAmmo());
		Assert.Equal(0, Crystals);
		GM.Repair();
		Assert.True(Shown("NotEnoughCrystalsAdUI"));
		Assert.Equal(0, Crystals);
	}

	[Fact]
	public void Screens()
	{
		PlayerPrefs.SetInt("CrystalsCount", 1);
		// TutorialShown is not set here, so the tutorial appears and the key is written as 1;
		// changeMode("previous") closes it.
		Host.Start(1);
		Host.Frame();
		Assert.True(Shown("TutorialUI"));
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialShown"));
		GM.changeMode("previous");
		Assert.False(Shown("TutorialUI"));
		// Two Escapes open and close the pause screen, leaving timeScale at 1.
		Escape();
		Assert.True(Shown("GamePauseUI"));
		Escape();
		Assert.False(Shown("GamePauseUI"));
		Assert.Equal(1f, Time.timeScale);

		Dir.DirectorPause();
		// A tier-1 kill while the Director is paused yields the 100 later shown on the game-over
		// screen and stored as Record.
		Kill(Dummy(1, new Vector3(0, 0, -8)));
		PlayGamesPlatform.Activate();
		GM.GPsignIn(false);
		Kill(Stats);
		// The lethal hit offers orbital support first, which slows time to a tenth.
		Host.Run(20.5f);
		Assert.True(Shown("GameOverUI"));
		Assert.Equal("100", Txt("GameOverScoreText"));
		Assert.Equal(100, PlayerPrefs.GetInt("Record"));
		// On the game-over screen Escape also opens pause, and a second Escape returns to game
		// over.
		Escape();
		Assert.True(Shown("GamePauseUI"));
		Escape();
		Assert.True(Shown("GameOverUI"));
		Assert.True(Logged("report global score success"));
		GM.ShowLeaderboard();
		Assert.True(Logged("Leaderboard YOUR_LEADERBOARD_ID_1: 100"));
		GM.Share();
		Assert.True(Logged("startActivity: action=android.intent.action.SEND type=text/plain"));
		Assert.True(Logged("I've just got 100 points"));
		GM.Rate();
		Assert.True(Logged("OpenURL: https://play.google.com/store/apps/details?id=com.examplestudio.cybersphere"));

		// After restart and two frames, the new run has no game-over or tutorial screen, a score
		// of 0 and a player.
		GM.restart();
		Host.Frame();
		Host.Frame();
		Assert.False(Shown("GameOverUI"));
		Assert.False(Shown("TutorialUI"));
		Assert.Equal("0", Txt("ScoreText"));
		Assert.NotNull(Player);
		GM.exit();
		Host.Frame();
		Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
		// The default of 1 is given, so reading 0 shows that exit wrote GetSplash.
		Assert.Equal(0, PlayerPrefs.GetInt("GetSplash", 1));
	}

	[Fact]
	public void EffectsAndCameras()
	{
		// Not quiet, so the spawners exist for the light check.
		Level(1);
		var cam = GameObject.Find("Main Camera").transform;
		Stick("Horizontal", 1);
		Host.Run(2);
		Stick("Horizontal", 0);
		Assert.True(cam.position.x > 5);
		var light = GameObject.FindGameObjectsWithTag("Spawner")[0].GetComponentInChildren<Light>();
		int Intensities()
		{
			var seen = new System.Collections.Generic.HashSet<float>();
			for (int i = 0; i < 150; i++, Host.Frame()) seen.Add(light.intensity);
			return seen.Count;
		}
		// Over 150 frames the spawner light takes exactly two intensity values.
		Assert.Equal(2, Intensities());
		// The pooled spawner is put back and woken again: its light blinks again.
		Dir.DirectorPause();
		Dir.DirectorContinue();
		Assert.Equal(2, Intensities());
		Assert.True(light.gameObject.activeInHierarchy);
		Dir.DirectorPause();

		var field = Player.transform.Find("ForceField").gameObject;
		field.SetActive(true);
		var material = field.GetComponent<Renderer>().material;
		float x = material.mainTextureOffset.x;
		Host.Run(1);
		// One second moves the force field texture's x offset by more than 0.4.
		Assert.True(material.mainTextureOffset.x - x > 0.4f);

		var body = Scenes.Pickups[1].Spawn(new Vector3(-5, 0, -12), Quaternion.identity).GetComponent<Rigidbody>();
		// The explosion appears 1 unit on the −x side of the pickup's body, so the body must end
		// with a positive x velocity.
		Gun(3).getBullet().GetComponent<Rocket>().explosionEffect.Spawn(new Vector3(-6, 0, -12), Quaternion.identity);
		Host.Frame();
		Host.Frame();
		Assert.True(body.velocity.x > 0);

		var e = Dummy(1, new Vector3(8, 0, -12));
		var bar = e.transform.Find("HealthBar").gameObject;
		Host.Run(1.2f);
		// The dummy's health bar stays hidden until it takes 1 damage, then hides again within 1.2
		// s.
		Assert.False(bar.activeSelf);
		e.TakeDamage(1, Vector3.zero);
		Assert.True(bar.activeSelf);
		Host.Run(1.2f);
		Assert.False(bar.activeSelf);

		// The camera follows a player spawned after the last one died.
		Kill(Stats);
		GM.changeMode("game");
		Host.Run(0.5f);
		Find<PlayerSpawner>("PlayerSpawner").PlayerSpawn();
		Host.Run(1);
		// The earlier movement left the camera past x = 5; after the new spawn it must be back
		// under 3.
		Assert.True(cam.position.x < 3);

		Host.Start(0);
		Host.Run(1);
		var before = cam.position;
		Host.Run(2);
		// In the menu, the camera is still moving between the first and third seconds.
		Assert.NotEqual(before, GameObject.Find("Main Camera").transform.position);
		// The menu's camera orbits a sphere chosen after the demo one died.
		Kill(Stats);
		Host.Run(1);
		Find<ButtonsListener>("ButtonsListener").PlayerModelChoose();
		Host.Run(1);
		before = GameObject.Find("Main Camera").transform.position;
		Host.Run(1);
		Assert.NotEqual(before, GameObject.Find("Main Camera").transform.position);
	}

	[Fact]
	public void DebugHelpers()
	{
		Level(1);
		Assert.True(Logged("Found: Main Camera"));
		SoundManager.testMessage("first message");
		SoundManager.testMessage("second message");
		Assert.True(Logged("first message") && Logged("second message"));
		// Two testMessage calls, yet "try to create" is logged only once and the singleton object
		// exists.
		Assert.Single(Host.Logged, l => l == "try to create");
		Assert.True(Shown("(singleton) SoundManager"));
	}

	[Fact]
	public void Rule_WaveTiersAndBossWaves()
	{
		Level(1);
		// Nine calls after the first wave must each log the next wave, so waves 1 to 10 each
		// appear exactly once, as Single requires.
		for (int i = 0; i < 9; i++) Dir.updateBattleState(0, 0, 1000000, 0);
		// The ! after the number keeps wave 1's prefix from also matching wave 10's line.
		string Wave(int n) => Host.Logged.Single(l => l.StartsWith("Next wave" + n + "!"));
		int[] tiers = { 1, 1, 1, 2, 5, 2, 2, 2, 2, 5 };
		// Waves 5 and 10 are tier 5, with one and two enemies. The trailing space keeps "1" from
		// matching "10".
		for (int n = 1; n <= 10; n++) Assert.Contains("enemy tier is: " + tiers[n - 1] + " ", Wave(n));
		Assert.Contains("Max count is: 1 ", Wave(5));
		Assert.Contains("Max count is: 2 ", Wave(10));
		Assert.Contains("spawn position count is: 1", Wave(10));

		Host.Logged.Clear();
		// Scene 4 starts at tier 4 with three spawn points and is still tier 4 at wave 4.
		Host.Start(4);
		Host.Frame();
		for (int i = 0; i < 3; i++) Dir.updateBattleState(0, 0, 1000000, 0);
		Assert.Contains("enemy tier is: 4   spawn position count is: 3", Wave(1));
		Assert.Contains("enemy tier is: 4 ", Wave(4));
	}

	[Fact]
	public void Rule_RecordOnlyRises()
	{
		PlayerPrefs.SetInt("Record", 500);
		Level(1, quiet: true);
		Kill(Dummy(2, new Vector3(0, 0, -8)));
		// With Record at 500, a tier-2 kill leaves it at 500. A tier-5 kill raises it to 1000,
		// already stored when exit returns and before any frame.
		GM.exit();
		Host.Frame();
		Assert.Equal(500, PlayerPrefs.GetInt("Record"));
		Level(1, quiet: true);
		Kill(Dummy(5, new Vector3(0, 0, -8)));
		GM.exit();
		Assert.Equal(1000, PlayerPrefs.GetInt("Record"));
	}

	[Fact]
	public void Rule_AdOfferCount()
	{
		Level(1, quiet: true);
		// Repair with no crystals opens the ad offer; a skipped ad gives nothing, and AdCount
		// stays 3.
		GM.Repair();
		var count = Find<Text>("AdCount");
		Advertisement.HostMakeReady(ShowResult.Skipped);
		GM.ShowAd("video");
		Assert.Equal(0, Crystals);
		Assert.Equal("3", count.text);
		// Each finished ad gives one crystal, which Repair spends at once, and lowers AdCount to
		// 2, 1, then 0.
		for (int left = 2; left >= 0; left--)
		{
			GM.Repair();
			Assert.True(Shown("NotEnoughCrystalsAdUI"));
			Advertisement.HostMakeReady(ShowResult.Finished);
			GM.ShowAd("video");
			Assert.Equal(1, Crystals);
			Assert.Equal(left.ToString(), count.text);
			GM.Repair();
			Assert.Equal(0, Crystals);
		}
		// With no ads left, only NotEnoughCrystalsUI is offered.
		GM.Repair();
		Assert.True(Shown("NotEnoughCrystalsUI"));
		Assert.False(Shown("NotEnoughCrystalsAdUI"));
	}

	[Fact]
	public void Rule_OrbitalSupportOnceUntilRepaired()
	{
		var s = NearDeath(1);
		// After the screen was used once, 1 more damage does not reopen it. Repair spends the one
		// crystal, and the same 50-then-45 damage opens it again.
		GM.changeMode("game");
		s.TakeDamage(1, Vector3.zero);
		Assert.False(Shown("OrbitalSupportGameOverUI"));
		GM.Repair();
		s.TakeDamage(50, Vector3.zero);
		Assert.False(Shown("OrbitalSupportGameOverUI"));
		s.TakeDamage(45, Vector3.zero);
		Assert.True(Shown("OrbitalSupportGameOverUI"));
	}

	[Fact]
	public void Rule_LootRollWithLowHealth()
	{
		Level(1, quiet: true);
		float HealthShare()
		{
			for (int i = 0; i < 200; i++)
				Scenes.BonusSpawner.Spawn(new Vector3(0, 0, -12), Quaternion.identity).GetComponent<Bonus_Spawner>().setPower(100);
			var drops = Object.FindObjectsOfType<Bonus>();
			foreach (var b in drops) b.gameObject.Recycle();
			return drops.Count(b => b.bonus_type == Bonus.Bonus_type.health) / (float)drops.Length;
		}
		Assert.True(HealthShare() < 0.5f);
		// 61 damage pushes the health share above 0.7, up from under 0.5 at full health.
		Stats.TakeDamage(61, Vector3.zero);
		Assert.True(HealthShare() > 0.7f);
	}

	[Fact]
	public void Rule_Pool()
	{
		Level(1);
		Host.Run(4.5f);
		var e = GameObject.FindGameObjectsWithTag("Enemy")[0];
		// A killed pooled enemy is deactivated at once, and is back within 1 s at full health.
		Kill(e.GetComponent<CharacterStats>());
		Assert.False(e.activeSelf);
		Host.Run(1);
		Assert.True(e.activeSelf);
		Assert.Equal(1f, e.GetComponent<CharacterStats>().getHealth());

		var stray = Dummy(1, new Vector3(0, 0, -8));
		// A dummy made with Instantiate rather than from the pool is destroyed one frame after
		// death; == null uses Unity's destroyed-object check.
		Kill(stray);
		Host.Frame();
		Assert.True(stray == null);

		// restart destroys the pooled enemy, and 40 spawns afterward each give an active object.
		GM.restart();
		Host.Frame();
		Assert.True(e == null);
		for (int i = 0; i < 40; i++)
		{
			var copy = Scenes.Enemies[0].Spawn(new Vector3(i, 0, -10), Quaternion.identity);
			Assert.True(copy != null && copy.activeSelf);
		}
	}
}
