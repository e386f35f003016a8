/*
 * Fires a weapon for one shooter, either as pooled bullets with spread from a barrel point or as a
 * static beam child that is shown while firing. Update fires whenever the shooting flag is set, no
 * cooldown runs and ammo remains. Each shot starts WaitForCooldown, which blocks firing for
 * 60/fireRate seconds and at its midpoint fires a linked synchronised weapon that Start marked as
 * slave. For the player's weapon, StartFire and StopFire are driven by PlayerController events,
 * which are subscribed in OnEnable and removed in OnDisable along with the pools. Ammo changes are
 * pushed to a static button event, and running dry raises OnOutOfAmmo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class Shooter : MonoBehaviour {

    public delegate void outOfAmmoAction();
    /// <summary>
    /// Raised at the end of a cooldown when a non-slave weapon has no ammo left, and after every
    /// InstantFire.
    /// </summary>
    public static event outOfAmmoAction OnOutOfAmmo;

    public delegate void weaponButtonUpdateEvent(int weaponButtonNum, bool weaponButtonActive, string weaponButtonAmmoText);
    /// <summary>
    /// Raised by updateButton only for the player's non-slave weapon outside demo mode whose name
    /// carries a number above zero.
    /// </summary>
    public static event weaponButtonUpdateEvent weaponButtonEvent;
    
    public GameObject bulletPrefab;
    public bool instantBullet = true;
    /// <summary>
    /// Spread limits in degrees, used as Euler angles around the barrel rotation.
    /// </summary>
    public float spreadX = 3;
    public float spreadY = 3;
    public bool chaoticSpread = true;

    public GameObject bulletStatic;

    public GameObject shellPrefab;
    public GameObject flashPrefab;
    public GameObject synchronisedWeapon;
    public bool haveStartCooldown;
    /// <summary>
    /// Shots per minute: one cooldown lasts 60/fireRate seconds, so 400 gives 0.15 s between shots.
    /// </summary>
    public float fireRate = 400;
    public bool instantFire;

    public int bulletsAtOnce;
    /// <summary>
    /// A value of 999 or more means no ammo is spent.
    /// </summary>
    public int startAmmo;
    public int bonusAmmo;
    /// <summary>
    /// Compared against the number of Player-tagged objects in InstantFire.
    /// </summary>
    public int maxBulletsOnScene;

    private int ammo;
    private int weaponNum;
    private float spreadEffectY;
    private float spreadEffectX;
    private Animation recoilAnimation;
    /// <summary>
    /// Set to 3 for weapons under an Enemy-tagged root, which triples the bullet pool before the
    /// cap.
    /// </summary>
    private int enemyMultyply = 1;
    private Transform barrelEndTransform;
    private Transform shellOutTransform;
    private GameObject shootParticles;
    private GameObject bullet;
    private Light shootLight;
    private bool buttonActive = false;
    private bool shooting;
    private bool cooldown = false;
    private bool haveAmmo;
    private bool demoMode = false;
    /// <summary>
    /// A slave never fires from Update; it fires only when its master calls Shoot.
    /// </summary>
    private bool slave = false;
    private AudioSource gunAudio;
    private float shellSpeed;
    private float cooldownTimePassed;
    private float cdt; //cooldown time
    private string ammoText;

    private int poolSize;
    private static Dictionary<string, int> ahs;

    void Start()
    {
        // Needs a scene object named Director that carries a Director component.
        demoMode = GameObject.Find("Director").GetComponent<Director>().demoMode;
        createPool();
        FindComponents();
        if (shootLight != null) { shootLight.enabled = false; }
        gunAudio = GetComponent<AudioSource>();
        ammo = startAmmo;

        // The weapon number is the first run of digits in the object name, so "Gun3" gives 3; a
        // name without digits leaves 0, and then no button event is sent.
        Match match = Regex.Match(transform.name, @"(\d+)");

        if (match.Success)
        {
            weaponNum = int.Parse(match.Groups[1].Value);
        }

        if (synchronisedWeapon != null) { synchronisedWeapon.GetComponent<Shooter>().SetSlave(); }
    }

    void Update() {
        // An empty weapon starts a cooldown so that its end raises OnOutOfAmmo; the cooldown flag
        // keeps this from restarting every frame.
        if (ammo == 0 && !cooldown) { StartCoroutine(WaitForCooldown()); }
        if (shooting && !cooldown && ammo > 0 && bulletStatic == null && !slave)
        {
            Shoot();
        }

        // Beam mode shows the static child and loops audio while held; it ignores the slave flag
        // and spends no ammo here.
        if (shooting && !cooldown && ammo > 0 && bulletStatic != null)
        {
            bulletStaticOn(true);
            StartCoroutine(WaitForCooldown());
            if (SoundHandler.enableSounds) { if (!gunAudio.isPlaying) { gunAudio.Play(); } }
        }
    }

    private void createPool()
    {
        // For example, fireRate 400 gives ceil(6.67) = 7 shots per second, so 14 shots in two
        // seconds.
        int shotsInTwoSeconds = Mathf.CeilToInt(fireRate / 60f) * 2;

        if (transform.root.tag == "Enemy")
        {
            enemyMultyply = 3;
        }
        if (instantBullet)
        {
            // For example, 2 bullets per shot on an enemy give 2 * 5 * 3 = 30, which the cap below
            // cuts to 24.
            poolSize = bulletsAtOnce * 5 * enemyMultyply;
        }
        else
        {
            poolSize = bulletsAtOnce * 3 * enemyMultyply * shotsInTwoSeconds;
        }
       
        if (poolSize > 24) { poolSize = 24; }
        if (bulletPrefab != null) { bulletPrefab.CreatePool(poolSize); }
        // Integer division: fireRate 400 gives 400 / 60 = 6, so 30 shells.
        if (shellPrefab != null) { shellPrefab.CreatePool(((int)fireRate) / 60 * 5); }
        if (flashPrefab != null) { flashPrefab.CreatePool(5); }
    }

    public void Shoot() {
        bullet = null;
        //create bullet at barrelEndTranform point's position and rotation
        for (int i = 0; i < bulletsAtOnce; i++)
        {
            if (chaoticSpread)
            {
                spreadEffectX = Random.Range(-spreadX, spreadX);
                spreadEffectY = Random.Range(-spreadY, spreadY);
            }
            else
            {
                spreadEffectX = 0;
                // Even fan from -spreadY/2 to +spreadY/2. With 3 bullets and spreadY 3 the angles
                // are -1.5, 0 and 1.5; a single bullet flies straight ahead.
                spreadEffectY = bulletsAtOnce > 1 ? spreadY * ((i * 1f / ((bulletsAtOnce * 1f) - 1)) - 0.5f) : 0;
            }
            // Each bullet gets its own offset on top of the barrel rotation.
            bullet = bulletPrefab.Spawn(barrelEndTransform.position, barrelEndTransform.rotation * Quaternion.Euler(spreadEffectX, spreadEffectY, 0));
            if (bullet.GetComponent<Ai>() != null)
            {
                // Bullets that carry Ai are told to protect the root of the shooter.
                bullet.GetComponent<Ai>().SetProtectableTarget(transform.root);
            }
        }
       
        if (flashPrefab == null && shootParticles != null)
        {
            // Turning the particles off and on again restarts them for this shot.
            shootParticles.SetActive(false);
            shootParticles.SetActive(true);
        }
        else { flashPrefab.Spawn(barrelEndTransform.position, barrelEndTransform.rotation); }
        if (shellPrefab != null) { shellPrefab.Spawn(shellOutTransform.position, shellOutTransform.rotation); }
        if (shootLight != null) { StartCoroutine(ShootFireActive()); }
        if (SoundHandler.enableSounds) { gunAudio.Play(); }
        if (recoilAnimation != null) { recoilAnimation.Play(); } //shot recoil
        
        // Ammo drops by one per volley, however many bullets it holds.
        if (startAmmo < 999)
        { 
            ammo--;
            updateButton();
        }

        StartCoroutine(WaitForCooldown()); 
    }

    private void bulletStaticOn(bool mode)
    {
       if(bulletStatic != null)
        {
            bulletStatic.SetActive(mode);
        }
    }

    public void SetSlave()
    {
        slave = true;
    }

    public void setButtonText()
    {
        // For other weapons ammoText keeps whatever it held before.
        if (transform.root.gameObject.name == "Player" && !demoMode)
        {
            switch (ammo)
            {
                case 0:
                    ammoText = "-";
                    break;

                case 999:
                    ammoText = "∞";
                    break;

                default:
                    ammoText = ammo.ToString();
                    break;
            }
        }

    }
    private void updateButton()
    {
        setButtonText();

        if (transform.root.gameObject.name == "Player" && !demoMode && weaponButtonEvent != null && weaponNum > 0 && !slave) { weaponButtonEvent(weaponNum, buttonActive, ammoText); }

    }

    public void StartFire()
    {
        if (!shooting) {
            // Started by name, so that StopFire can stop it while it waits.
            StartCoroutine("startFireCoroutine");
        }
    }

    public void StopFire()//stop coroutine for two shooters
    {
        // Cancelling the pending start means a press shorter than the start delay never sets the
        // shooting flag.
        StopCoroutine("startFireCoroutine");
        if (shooting) {
            shooting = false;
            // Only beam weapons loop their audio, so only they stop it on release.
            if (bulletStatic != null)
            {
                gunAudio.Stop();
            }
        }
        bulletStaticOn(false);
    }

    public void FindComponents()
    {
        //find shootParticles and other parts among children
        foreach (Transform child in transform.GetComponentsInChildren<Transform>(true)) {
            switch (child.name)
            {
                case "ShootParticle":
                    shootParticles = child.gameObject;
                    break;
                case "ShootLight":
                    shootLight = child.GetComponent<Light>();
                    break;
                case "BarrelEnd":
                    barrelEndTransform = child;
                    break;
                case "ShellOut":
                    shellOutTransform = child;
                    break;
                case "BulletStatic":
                    bulletStatic = child.gameObject;
                    break;
                case "WeaponBody":
                    recoilAnimation = child.GetComponent<Animation>();
                    break;
            }
        }

        if (bulletStatic == null)
        {
            // Outside beam mode the particles stay hidden until Shoot restarts them.
            shootParticles.SetActive(false);
        }

    }
    
    private IEnumerator WaitForCooldown() {

        cooldown = true;
        cooldownTimePassed = 0;
        // The first half of the cooldown is 30/fireRate, which is 0.075 s at 400; each phase ends
        // on the first frame past its limit.
        while (cooldownTimePassed < (30f/fireRate))
        {
            cooldownTimePassed += Time.deltaTime;
            yield return 0;
        }

        if (synchronisedWeapon != null  && ammo > 0)
        {
            // The linked weapon fires at the midpoint, so the two weapons alternate, and the shot
            // is paid from this weapon's ammo.
            synchronisedWeapon.GetComponent<Shooter>().Shoot();
            if (startAmmo < 999)
            {
                ammo--;
                updateButton();
            }
        }

        // Elapsed time carries over, so both phases together last 60/fireRate.
        while (cooldownTimePassed < (60f / fireRate))
        {
            cooldownTimePassed += Time.deltaTime;
            yield return 0;
        }

        cooldown = false;
        if (shootLight != null) {
            shootLight.enabled = false;
        }
        if (ammo <= 0 && !slave)
        {
            OnOutOfAmmo();
        }
    }

    private IEnumerator startFireCoroutine() //for double shooters
    {
        if (haveStartCooldown)
        {
            // A fixed 0.1 s start delay for weapons that have one.
            yield return new WaitForSeconds(0.1f);
        }
        shooting = true;
    }

    /// <summary>
    /// Lights the muzzle light for 0.07 s per shot; the end of the cooldown also switches it off.
    /// </summary>
    private IEnumerator ShootFireActive() {
        if (shootLight != null)
        {
            shootLight.enabled = true;
        }
        yield return new WaitForSeconds(0.07f);
        if (shootLight != null)
        {
            shootLight.enabled = false;
        }
    }
    
    public void InstantFire()
    {
        if (instantFire)
        {
            int playersNumber = GameObject.FindGameObjectsWithTag("Player").Length;
            // Fires only while the count of Player-tagged objects does not exceed
            // maxBulletsOnScene, but raises OnOutOfAmmo either way.
            if (playersNumber <= maxBulletsOnScene)
            {
                Shoot();
            }
            OnOutOfAmmo();
        }
    }

    void OnEnable() {
        // Drops any cooldown or pending start left over from before the weapon was disabled.
        StopAllCoroutines();
        FindComponents();
        
        if (recoilAnimation != null)
        {
            foreach(AnimationState state in recoilAnimation)
            {
                // Recoil plays faster at higher fire rates: 400 shots per minute gives speed 6.67.
                state.speed = fireRate / 60;
            }
        }
        if (shootLight != null) { shootLight.enabled = false; }
        shooting = false;
        cooldown = false;
        buttonActive = true;
        updateButton();
        bulletStaticOn(false);

        if (transform.root.gameObject.name == "Player")
        {
            PlayerController.OnStartFire += StartFire;
            PlayerController.OnStopFire += StopFire;
        }
        
        // The player's pools are destroyed in OnDisable, so they are built again on every enable.
        if (transform.root.gameObject.name == "Player") { createPool(); }
    }

    void OnDisable() {
        if (transform.root.gameObject.name == "Player")//if we are player
        {
            PlayerController.OnStartFire -= StartFire;
            PlayerController.OnStopFire -= StopFire;
            if (bulletPrefab != null) { ObjectPool.DestroyPooled(bulletPrefab); }
            if (shellPrefab != null) { ObjectPool.DestroyPooled(shellPrefab); }
            if (flashPrefab != null) { ObjectPool.DestroyPooled(flashPrefab); }
        }
       
        shooting = false;
        cooldown = false;
        buttonActive = false;

        updateButton();
        bulletStaticOn(false);
    }

    void OnDestroy()
    {
    }

    public void recieveBonusAmmo()
    {
        // Slaves spend no ammo of their own, so they take no bonus.
        if (!slave)
        {
            ammo += bonusAmmo;
            updateButton();
        }
        
    }

    public int getAmmo()
    {
        return ammo;
    }

    public GameObject getBullet()
    {
       return bulletPrefab;
    }

    public float getBulletSpeed() //this is needed to set correct speed of flare's parameters
    {
      // Result: the SlowBullet speed if that read succeeds, otherwise the Rocket speed, otherwise
      // 0.
      try
        {
            shellSpeed = bulletPrefab.GetComponent<Rocket>().shellSpeed;
        }
      catch
        {
            // A failed Rocket read sets 0 so that no speed from an earlier call is reused.
            shellSpeed = 0;
        }

      try
        {
            shellSpeed = bulletPrefab.GetComponent<SlowBullet>().shellSpeed;
        }
        catch
        {
            //not a slow bullet, keep the speed found above
        }
        return shellSpeed;
    }

    
}
