// The engine's part: the menu, the four levels and every prefab, built in plain code (no scene files, no art).
using System;
using System.Collections.Generic;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Effects;

/// <summary>
/// Register builds every prefab once. Each scene builder then creates that scene's objects afresh
/// whenever the host loads it. The prefab fields are shared by all scenes, while Screens is
/// refilled for each one by Common.
/// </summary>
public static class Scenes
{
	/// <summary>Sphere models by CSIndex, enemies and spawners by tier - 1, one pickup a Bonus_type.</summary>
	public static GameObject[] Spheres, Enemies, Spawners, Pickups;
	/// <summary>
	/// Given to every enemy's CharacterStats as bonusSpowner. It is built after the pickups, so it
	/// can list all of them.
	/// </summary>
	public static GameObject BonusSpawner;
	/// <summary>The current scene's screens (the ones its manager shows one at a time).</summary>
	public static readonly List<GameObject> Screens = new List<GameObject>();

	/// <summary>
	/// Shared effect and wreck prefabs. Prefabs assigns them before building the bullets, guns and
	/// bodies that refer to them.
	/// </summary>
	static GameObject hit, wall, flash, spawnFlash, boom, shell, bodySphere, bodyRobot;

	/// <summary>
	/// Prefabs must run before the scenes are registered, because the scene builders read Spheres,
	/// Spawners and the other prefab arrays. The resource named Test carries the SoundManager.
	/// </summary>
	public static void Register()
	{
		Prefabs();
		Host.RegisterResource("CrystalsManager", Host.Prefab("CrystalsManager", g => g.AddComponent<CrystalsManager>()));
		Host.RegisterResource("LocalisationManager", Host.Prefab("LocalisationManager", g => g.AddComponent<LocalisationManager>()));
		Host.RegisterResource("Test", Host.Prefab("Test", g => g.AddComponent<SoundManager>()));
		Host.RegisterScene(0, "Menu", Menu);
		for (int i = 1; i <= 4; i++)
		{
			// The loop variable is shared by every pass, so each lambda gets its own copy. Without
			// the copy, every level would build Level(5).
			int n = i;
			Host.RegisterScene(n, "Level" + n, () => Level(n));
		}
	}

	/// <summary>
	/// The coordinates are local to the parent, because SetParent is given false. With no parent,
	/// the object sits at the scene root and the coordinates are world positions.
	/// </summary>
	static GameObject Go(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
	{
		var g = new GameObject(name);
		if (parent) g.transform.SetParent(parent.transform, false);
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	/// <summary>
	/// Adds the component, lets the caller set its fields, and returns it so the call can be
	/// chained.
	/// </summary>
	static T Add<T>(GameObject g, Action<T> set) where T : Component
	{
		T c = g.AddComponent<T>();
		set(c);
		return c;
	}

	/// <summary>
	/// Unlike Go, this creates the object with a RectTransform from the start, as UI components
	/// expect.
	/// </summary>
	static GameObject Ui(string name, GameObject parent)
	{
		var g = new GameObject(name, typeof(RectTransform));
		if (parent) g.transform.SetParent(parent.transform, false);
		return g;
	}

	static Text Txt(string name, GameObject parent, string text = "") => Add<Text>(Ui(name, parent), t => t.text = text);

	/// <summary>
	/// The object is also added to Screens, which Program's status line prints whenever it is
	/// active.
	/// </summary>
	static GameObject Screen(string name, GameObject parent)
	{
		var g = Ui(name, parent);
		Screens.Add(g);
		return g;
	}

	/// <summary>
	/// The text starts out as the key itself, which is also the object's name, and it is tagged
	/// TranslatableText.
	/// </summary>
	static void Label(string key, GameObject parent) => Txt(key, parent, key).gameObject.tag = "TranslatableText";

	static void Toggles(GameObject parent)
	{
		Ui("MusicToggle", parent).AddComponent<Toggle>();
		Ui("SoundsToggle", parent).AddComponent<Toggle>();
	}

	static void Col(GameObject g, float radius, bool trigger = false) => Add<SphereCollider>(g, c => { c.radius = radius; c.isTrigger = trigger; });

	/// <summary>
	/// Each renderer gets its own new Material.
	/// </summary>
	static void Rend(GameObject g) => g.AddComponent<MeshRenderer>().material = new Material();

	// ---- prefabs

	static GameObject Fx(string name, float life) => Host.Prefab(name, g =>
	{
		g.AddComponent<ParticleSystem>();
		g.AddComponent<AudioSource>();
		g.AddComponent<ObjectLifetime>().maxLifeTime = life;
	});

	static GameObject HitFx(string name) => Host.Prefab(name, g =>
	{
		g.AddComponent<ParticleSystem>();
		g.AddComponent<AudioSource>();
		// Hit sparks use HitEffect for their 0.3 s life rather than ObjectLifetime.
		g.AddComponent<HitEffect>().maxLifeTime = 0.3f;
	});

	// Bullets fly on layer 2, so they block no sight line.
	static GameObject Shot(string name, float radius, Action<GameObject> build) => Host.Prefab(name, g =>
	{
		g.tag = "Bullet";
		g.layer = 2;
		// A radius of 0 leaves the shot without a collider, as for the railgun and lightning
		// shots.
		if (radius > 0) Col(g, radius, true);
		build(g);
	});

	/// <summary>
	/// safeTag names the shooter's side: Player for the sphere shots and Enemy for the enemy shots.
	/// Every Slow shot uses the same hit and wall sparks, so hit and wall must be set first.
	/// </summary>
	static GameObject Slow(string name, float damage, float speed, float distance, string safeTag) => Shot(name, 0.2f, g => Add<SlowBullet>(g, b =>
	{
		b.damage = damage;
		b.shellSpeed = speed;
		b.shootDistance = distance;
		b.safeTag = safeTag;
		b.hitEffectPrefab = hit;
		b.hitEffectPrefabWall = wall;
	}));

	static GameObject Body(string name) => Host.Prefab(name, g =>
	{
		g.AddComponent<Rigidbody>().drag = 3;
		Col(g, 0.5f);
		// Program counts these DeadBodyLifetime components as wrecks.
		g.AddComponent<DeadBodyLifetime>();
		Go("WeaponPlatform", g);
	});

	// A weapon under its platform; BarrelEnd lies outside the owner's collider (and force field).
	static Shooter Gun(GameObject platform, int n, GameObject bullet, float rate, int ammo, GameObject flashFx, GameObject shellFx, float barrel = 1.1f)
	{
		// n is the weapon slot. The spheres use slots 1 to 6, which match the btnWeapon_1 to
		// btnWeapon_6 buttons built in Level.
		var w = Go("Weapon_" + n, platform);
		w.AddComponent<AudioSource>();
		var s = Add<Shooter>(w, x =>
		{
			x.bulletPrefab = bullet;
			x.fireRate = rate;
			x.startAmmo = ammo;
			// A start ammo below 999 is also the bonus amount, so the shotgun's 20 gives 20. The
			// 999 used by the plasma gun and by every enemy gun gives 0.
			x.bonusAmmo = ammo < 999 ? ammo : 0;
			x.bulletsAtOnce = 1;
			x.spreadX = 0;
			x.flashPrefab = flashFx;
			x.shellPrefab = shellFx;
		});
		// BarrelEnd and the muzzle particles sit barrel units ahead along z, and ShellOut sits off
		// to the side.
		Go("BarrelEnd", w, 0, 0, barrel);
		Go("ShootParticle", w, 0, 0, barrel).AddComponent<ParticleSystem>();
		Go("ShellOut", w, 0.3f, 0.2f, 0);
		return s;
	}

	/// <summary>
	/// A trigger sphere tagged ForceField with a scrolling-UV renderer. The caller decides whether
	/// it starts active: the spheres' starts off, the turret's starts on.
	/// </summary>
	static GameObject ForceField(GameObject owner, float radius)
	{
		var f = Go("ForceField", owner);
		f.tag = "ForceField";
		Col(f, radius, true);
		Rend(f);
		f.AddComponent<ScrollUV>();
		return f;
	}

	/// <summary>
	/// Order matters. Sparks, flashes, shells and bodies come first, then the bullets that use
	/// them. Pickups come before BonusSpawner, BonusSpawner before the enemies, tier 1 before the
	/// boss that spawns it, and all enemies before the spawners.
	/// </summary>
	static void Prefabs()
	{
		hit = HitFx("HitSpark");
		wall = HitFx("WallSpark");
		flash = Fx("MuzzleFlash", 0.15f);
		spawnFlash = Fx("SpawnFlash", 0.5f);
		boom = Fx("DeathExplosion", 1.5f);
		shell = Host.Prefab("Shell", g => { g.AddComponent<Rigidbody>().drag = 2; g.AddComponent<ShellLifetime>(); });
		bodySphere = Body("DeadBody_Sphere");
		bodyRobot = Body("DeadBody_Robot");
		GameObject explosion = Host.Prefab("Explosion", g =>
		{
			g.AddComponent<ParticleSystem>();
			g.AddComponent<AudioSource>();
			g.AddComponent<ParticleSystemMultiplier>().multiplier = 0.5f;
			g.AddComponent<ExplosionPhysicsForce>();
			g.AddComponent<ObjectLifetime>().maxLifeTime = 1;
		});
		GameObject zap = Host.Prefab("LightningHit", g =>
		{
			g.AddComponent<LightningEffect>().maxHitDistance = 1.5f;
			g.AddComponent<HitEffect>().maxLifeTime = 0.3f;
		});

		// Sphere shots: plasma has damage 5, speed 20 and range 15; the shotgun pellet has 4, 18
		// and a shorter range of 8.
		GameObject plasma = Slow("PlasmaBullet", 5, 20, 15, "Player"), pellet = Slow("ShotgunPellet", 4, 18, 8, "Player");
		GameObject rocket = Shot("Rocket", 0.3f, g =>
		{
			g.AddComponent<TrailRenderer>().time = 0.4f;
			g.AddComponent<TrailRendererHelper>();
			Add<Rocket>(g, r => { r.explosionEffect = explosion; r.shellSpeed = 14; r.damage = 40; r.explosionPower = 5; r.explosionRadius = 3; });
		});
		GameObject rail = Shot("RailgunBullet", 0, g =>
		{
			g.AddComponent<LineRenderer>();
			Add<RailgunBullet>(g, r => { r.hitEffectPrefab = hit; r.damage = 40; r.maxHitCount = 4; r.maxHitDistance = 30; });
		});
		GameObject bolt = Shot("Lightning", 0, g => Add<Lightning>(g, l => { l.hitEffectPrefab = zap; l.damage = 15; l.maxHitDistance = 12; }));
		// Enemy shots have safeTag Enemy. The boss shot doubles the damage to 6 and reaches 16
		// instead of 14.
		GameObject enemyBullet = Slow("EnemyBullet", 3, 12, 14, "Enemy"), bossBullet = Slow("BossBullet", 6, 12, 16, "Enemy");
		GameObject missile = Shot("HomingMissile", 0.25f, g => Add<HomingMissle>(g, m =>
		{
			m.explosionEffect = explosion;
			m.maxLifeTime = 4;
			m.timeBeforeLock = 0.3f;
			m.homingSensitivity = 3;
			m.shellSpeed = 8;
			m.damage = 8;
			m.explosionRadius = 2;
			m.startHealth = 5;
		}));

		// Builds one pickup per Bonus_type value, in declaration order, so Pickups[i] belongs to
		// the i-th value. Health pickups get value 25 and dropChance 3; all other types get 1 and
		// 1.
		var types = (Bonus.Bonus_type[])Enum.GetValues(typeof(Bonus.Bonus_type));
		Pickups = new GameObject[types.Length];
		for (int i = 0; i < types.Length; i++)
		{
			// Copied inside the loop body so each prefab's lambda keeps its own type rather than
			// the shared i.
			var type = types[i];
			Pickups[i] = Host.Prefab("Bonus_" + type, g =>
			{
				g.tag = "Bonus";
				g.layer = 2;
				g.AddComponent<Rigidbody>().drag = 4;
				Col(g, 0.5f, true);
				Add<Bonus>(g, b =>
				{
					b.bonus_type = type;
					b.bonusValue = type == Bonus.Bonus_type.health ? 25 : 1;
					b.dropChance = type == Bonus.Bonus_type.health ? 3 : 1;
				});
			});
		}
		// The spawner gets its own list holding all the pickups.
		BonusSpawner = Host.Prefab("Bonus_Spawner", g => g.AddComponent<Bonus_Spawner>().bonuses = new List<GameObject>(Pickups));

		// Sphere models: health from the sphere stats file; Ai drives them in the demo, PlayerController in play.
		float[] health = { 100, 150, 200 };
		// Three models indexed by CSIndex, with health 100, 150 and 200 for indexes 0, 1 and 2.
		Spheres = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			float hp = health[i];
			Spheres[i] = Host.Prefab("Player_Sphere" + i, g =>
			{
				g.tag = "Player";
				Add<CharacterStats>(g, c => { c.maxHealth = hp; c.deadBodyPrefab = bodySphere; c.deathEffectPrefab = boom; c.deathType = 2; });
				// Every sphere's Ai hunts Enemy-tagged targets within 30, shoots within 11, turns
				// at 90 and rescans every 1.
				Brain(g, "Enemy", 30, 11, 90, 1);
				g.AddComponent<PlayerController>();
				g.AddComponent<NavMeshAgent>().speed = 4;
				Col(g, 1);
				g.AddComponent<Animator>();
				g.AddComponent<BattlePlatformSpeed>();
				var bp = Go("BattlePlatform", g);
				Go("MovingDust", bp);
				Go("Engine", bp);
				var wp = Go("WeaponPlatform", g);
				var w1 = Gun(wp, 1, plasma, 300, 999, flash, shell, 1.4f);
				// The laser sight hangs at weapon 1's barrel and reaches 15.
				Add<LaserSight>(Go("LaserSight", w1.gameObject, 0, 0, 1.4f), l => l.maxLength = 15).gameObject.AddComponent<LineRenderer>();
				var w2 = Gun(wp, 2, pellet, 80, 20, flash, shell, 1.4f);
				// The shotgun fires five pellets per shot, spread over 30 in a fixed pattern
				// because chaoticSpread is off.
				w2.bulletsAtOnce = 5;
				w2.chaoticSpread = false;
				w2.spreadY = 30;
				Gun(wp, 3, rocket, 60, 10, flash, null, 1.5f);
				Gun(wp, 4, rail, 40, 8, flash, null, 1.4f);
				// Weapon 5 has no bullet prefab. Its BulletStatic child carries the LaserBeam,
				// with damage 10 and reach 20, and starts inactive.
				var laser = Go("BulletStatic", Gun(wp, 5, null, 300, 50, null, null, 1.4f).gameObject, 0, 0, 1.4f);
				laser.AddComponent<LineRenderer>();
				Add<LaserBeam>(laser, l => { l.hitEffectPrefab = hit; l.damage = 10; l.maxHitDistance = 20; });
				laser.SetActive(false);
				Gun(wp, 6, bolt, 120, 15, flash, null, 1.4f);
				Go("BonusField", g).AddComponent<FreezeRotation>();
				ForceField(g, 1.2f).SetActive(false);
				// The Eye point sits 2.5 above the model, the same height used for enemies.
				Go("Eye", g, 0, 2.5f);
			});
		}

		// Enemies by tier: 1 Ai, 2 Ai hovering, 3 Ai with homing missiles, 4 turret, 5 boss that spawns tier 1.
		Enemies = new GameObject[5];
		Enemies[0] = Enemy(1, 15, 1, 1, enemyBullet, 60, g => Chaser(g));
		Enemies[1] = Enemy(2, 25, 2, 2, enemyBullet, 90, g => { Chaser(g); g.AddComponent<Hover>(); });
		Enemies[2] = Enemy(3, 35, 3, 1, missile, 30, g => Chaser(g));
		Enemies[3] = Enemy(4, 60, 5, 1, enemyBullet, 120, g =>
		{
			// The turret keeps its NavMeshAgent but with speed 0, and TurretAI turns it toward
			// Player targets within 25.
			g.GetComponent<NavMeshAgent>().speed = 0;
			Add<TurretAI>(g, t => { t.targetTag = "Player"; t.scanRadius = 25; t.rotationSpeed = 80; });
			// Its force field has radius 1, so the 1.4 barrel passed below puts BarrelEnd outside
			// it.
			ForceField(g, 1);
		}, 1.4f);
		Enemies[4] = Enemy(5, 300, 10, 1, bossBullet, 120, g =>
		{
			Chaser(g);
			// The boss's one gun fires 3 bullets at once.
			g.GetComponentInChildren<Shooter>().bulletsAtOnce = 3;
			// Enemies[0] is read here, so tier 1 must already be built. The boss starts with spawn
			// resource 6 at rate 20.
			Add<SpownerMotherball>(g, s => { s.enemyPrefab = Enemies[0]; s.flashPrefab = spawnFlash; s.startSpownResource = 6; s.spownRate = 20; });
			// The boss gets a BarrelEnd directly on its body as well as the one under its gun.
			Go("BarrelEnd", g, 0, 0.5f, 1.5f);
			Go("SpownPoint", g, 0, 0, 2.5f);
		});

		Spawners = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			// Copied per pass so that Spawner_(i+1) makes Enemies[i]; for example, Spawner_1 makes
			// Enemy_1 and Spawner_5 makes the boss.
			var enemy = Enemies[i];
			Spawners[i] = Host.Prefab("Spawner_" + (i + 1), g =>
			{
				g.tag = "Spawner";
				Add<Spawner>(g, s => { s.enemyPrefab = enemy; s.flashPrefab = spawnFlash; s.startSpownResource = 30; });
				Go("BarrelEnd", g, 0, 1, 1);
				Go("SpownPoint", g, 0, 0, 2);
				var light = Go("Light", g, 0, 2);
				light.AddComponent<Light>();
				light.AddComponent<LightBlink>();
				Go("SpownBox", g).AddComponent<SpownBox>();
			});
		}
	}

	/// <summary>
	/// Every Ai gets an empty protectableTag and keeps moving, with alwaysMove set.
	/// </summary>
	static void Brain(GameObject g, string target, float scan, float shoot, float turn, float rescan) => Add<Ai>(g, a =>
	{
		a.targetTag = target;
		a.protectableTag = "";
		a.scanRadius = scan;
		a.shootRadius = shoot;
		a.rotationSpeed = turn;
		a.rescanCooldownTime = rescan;
		a.alwaysMove = true;
	});

	/// <summary>
	/// Enemy brains hunt Player targets within 40, shoot within 10, turn at 60 and rescan every 2.
	/// </summary>
	static void Chaser(GameObject g) => Brain(g, "Player", 40, 10, 60, 2);

	/// <summary>
	/// The shared enemy body: stats, a 2.5-speed agent, a 0.6 collider, a health bar 1.2 above, one
	/// gun with 999 ammo and an Eye. build runs last, so it can change these, as the turret does
	/// with the agent's speed.
	/// </summary>
	static GameObject Enemy(int tier, float health, int power, int deathType, GameObject bullet, float rate, Action<GameObject> build, float barrel = 1.1f) =>
		Host.Prefab("Enemy_" + tier, g =>
		{
			g.tag = "Enemy";
			Add<CharacterStats>(g, c =>
			{
				c.maxHealth = health;
				c.power = power;
				c.deathType = deathType;
				c.deadBodyPrefab = bodyRobot;
				c.deathEffectPrefab = boom;
				c.spownEffect = spawnFlash;
				c.bonusSpowner = BonusSpawner;
			});
			g.AddComponent<NavMeshAgent>().speed = 2.5f;
			Col(g, 0.6f);
			var bar = Go("HealthBar", g, 0, 1.2f);
			bar.AddComponent<Slider>();
			bar.AddComponent<HealthBar>();
			Gun(Go("WeaponPlatform", g), 1, bullet, rate, 999, null, null, barrel);
			Go("Eye", g, 0, 2.5f);
			build(g);
		});

	// ---- scenes

	static GameObject Common(bool menu)
	{
		// Clears Screens first, so the list holds only the scene now being built.
		Screens.Clear();
		Go("EventSystem");
		// The camera sits 12 up and 7.5 back, tilted down 58 degrees.
		var cam = Go("Main Camera", null, 0, 12, -7.5f);
		cam.tag = "MainCamera";
		cam.transform.rotation = Quaternion.Euler(58, 0, 0);
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioSource>();
		cam.AddComponent<AudioListener>();
		// The menu camera gets CameraRotate, while a level camera gets CameraFollow.
		if (menu) cam.AddComponent<CameraRotate>();
		else cam.AddComponent<CameraFollow>();
		var sun = Go("Sun", null, 0, 20);
		sun.AddComponent<Light>();
		Add<SmoothFollow>(sun, s => { s.target = cam.transform; s.smoothRotation = false; });
		Go("Chartboost").AddComponent<AdManager>();
		Txt("TestText", null);
		var c = Ui("Canvas", null);
		c.AddComponent<Canvas>();
		Txt("PlusNotificationText", Ui("PlusNotificationCG", c).AddComponent<CanvasGroup>().gameObject);
		Txt("MinusNotificationText", Ui("MinusNotificationCG", c).AddComponent<CanvasGroup>().gameObject);
		Ui("GpLoginFailedNotificationCG", c).AddComponent<CanvasGroup>();
		Txt("CrystalCoutText", c, "0");
		Ui("CrystalsLabel", c).AddComponent<LocalizedText>().localizedKey = "txtCrystals";
		Screen("NotEnoughCrystalsUI", c);
		Screen("NoAdUI", c);
		Screen("GPLoginUI", c);
		Go("ButtonsListener").AddComponent<ButtonsListener>();
		// The spawner is in demo mode only in the menu, and can choose among all sphere models.
		Add<PlayerSpawner>(Go("PlayerSpawner"), p => { p.demo = menu; p.models = Spheres; });
		for (int i = 0; i < 4; i++)
		{
			// Four points on a circle of radius 15 at 45, 135, 225 and 315 degrees. For i = 0, x =
			// z = 15·sin 45° ≈ 10.6. Each point faces the centre through LookRotation(-position).
			float a = (45 + 90 * i) * Mathf.Deg2Rad;
			var p = Go("RespawnPoint_" + i, null, 15 * Mathf.Sin(a), 0, 15 * Mathf.Cos(a));
			p.tag = "Respawn";
			p.transform.rotation = Quaternion.LookRotation(-p.transform.position);
		}
		var ground = Go("Ground", null, 0, -0.5f);
		// The ground and the rocks share layer 8. The ground is scaled 40 by 40.
		ground.layer = 8;
		ground.transform.localScale = new Vector3(40, 1, 40);
		Rend(ground);
		ground.AddComponent<TextureRepeater>();
		foreach (var x in new[] { -11f, 11f })
		{
			var rock = Go("Rock", null, x, 0, 0);
			rock.layer = 8;
			Col(rock, 1.5f);
			Rend(rock);
		}
		Go("SoundHandler").AddComponent<SoundHandler>().isMenu = menu;
		Go("Findlisteners").AddComponent<Findlisteners>();
		return c;
	}

	/// <summary>
	/// Start enemy power is fixed at 10, and every director gets all five spawners.
	/// </summary>
	static Director MakeDirector(bool demo, int count, int score, float pause, int bossEvery, int tier) => Add<Director>(Go("Director"), d =>
	{
		d.demoMode = demo;
		d.startEnemyCount = count;
		d.startEnemyPower = 10;
		d.startWaveScore = score;
		d.pauseTime = pause;
		d.bossWaveEvery = bossEvery;
		d.startEnemyTier = tier;
		d.spawners = new List<GameObject>(Spawners);
	});

	static void Menu()
	{
		var c = Common(true);
		// The menu runs a demo wave of 1 enemy, start score 800, pause 2, tier 1. Boss waves come
		// only every 1000.
		MakeDirector(true, 1, 800, 2, 1000, 1);
		// The LoadingSlider lives under SplashUI, and Program reads its value as the n in "loading
		// n/10".
		Ui("LoadingSlider", Screen("SplashUI", c)).AddComponent<Slider>();
		var menu = Screen("MenuUI", c);
		Label("txtPlay", menu);
		Label("txtExit", menu);
		Toggles(menu);
		var levels = Screen("LevelSelectUI", c);
		for (int i = 1; i <= 4; i++)
		{
			var b = Ui("btnLevelSelect_" + i, levels);
			b.AddComponent<Button>();
			Ui("LockedImage", b).AddComponent<Image>();
			Ui("UnlockedImage", b).AddComponent<Image>().gameObject.AddComponent<CanvasGroup>();
			Txt("PriceText", b);
			Txt("LevelName", b, "Level " + i);
		}
		Txt("UnlockForCrystalCoutText", Screen("UnlockForCrystalsUI", c));
		Screen("SupportUI", c);
		Screen("GetCrystalsUI", c);
		var spheres = Screen("CybersphereSelectUI", c);
		var list = Ui("SphereList", spheres);
		var content = Ui("Content", list);
		// One child per sphere model under Content, matching the models ScrollSnap snaps between.
		for (int i = 0; i < Spheres.Length; i++) Ui("Sphere_" + i, content);
		list.AddComponent<ScrollRect>().content = (RectTransform)content.transform;
		list.AddComponent<ScrollSnap>();
		foreach (string n in new[] { "Activate", "Buy", "Purchase" }) Ui("btnPlayerModel" + n, spheres).AddComponent<Button>();
		// Found by name, so this must follow the loop that creates btnPlayerModelPurchase. The
		// text stays "Buy" whenever the store gives no price.
		Txt("PriceText", spheres.transform.Find("btnPlayerModelPurchase").gameObject, "Buy").gameObject.AddComponent<PriceHelper>();
		Ui("GPSignedInPanel", c).AddComponent<Canvas>();
		var manager = Go("MenuManager");
		manager.AddComponent<MenuManager>();
		manager.AddComponent<AudioSource>();
		Go("PurchasesManager").AddComponent<CompleteProject.PurchasesManager>();
	}

	static void Level(int n)
	{
		var c = Common(false);
		// Each level starts 3 enemies at tier n with start score 1000 and pause 3, and a boss wave
		// every 5.
		var director = MakeDirector(false, 3, 1000, 3, 5, n).gameObject;
		var gm = director.AddComponent<GameManager>();
		// One AudioSource serves both the click and bonus sounds.
		gm.clickSource = gm.bonusSource = director.AddComponent<AudioSource>();
		var game = Ui("GameUI", c);
		game.AddComponent<Canvas>();
		Txt("ScoreText", game, "0");
		var wave = Ui("WaveNumberImage", game);
		wave.AddComponent<CanvasGroup>();
		Txt("WaveNumberText", wave);
		var health = Ui("PlayerHealthSlider", game);
		health.AddComponent<Slider>();
		Ui("HealthSliderFill", health).AddComponent<Image>();
		var buttons = Ui("WeaponButtons", game);
		// Six buttons, one per weapon slot Weapon_1 to Weapon_6.
		for (int i = 1; i <= 6; i++)
		{
			var b = Ui("btnWeapon_" + i, buttons);
			b.AddComponent<Button>();
			Txt("AmmoText", b);
			Ui("BackgroundActive", b).AddComponent<Image>();
		}
		Ui("NoOrbitalSupportNotificationCG", c).AddComponent<CanvasGroup>();
		Ui("ScreenFlashImage", c).AddComponent<Image>();
		var over = Screen("GameOverUI", c);
		Txt("GameOverScoreText", over, "0");
		Label("txtGameOver", over);
		var pause = Screen("GamePauseUI", c);
		Label("txtPause", pause);
		Toggles(pause);
		var panel = Ui("PausePanel", pause);
		// PausePanel starts hidden, and EnablePause receives it as its target.
		panel.SetActive(false);
		pause.AddComponent<EnablePause>().target = panel;
		Screen("OrbitalSupportUI", c);
		Screen("OrbitalSupportGameOverUI", c);
		// AdCount starts at 3.
		Txt("AdCount", Screen("NotEnoughCrystalsAdUI", c), "3");
		Screen("TutorialUI", c);
	}
}
