/*
 * A pickup that lives for up to 20 s, drifts toward the object named "Player" once it is within
 * 2.5 units, and applies its effect on trigger contact. Each enable restarts the lifetime
 * coroutine. While no player is known, FindPlayer searches by name at most once every 0.3 s of
 * real time. On contact with the player the effect is chosen by bonus_type and the object is
 * recycled, as it also is when the lifetime runs out.
 */
using UnityEngine;
using System.Collections;

public class Bonus : MonoBehaviour {
    /// <summary>
    /// Crystal pickups raise this event with an amount of 1 instead of changing any store
    /// themselves.
    /// </summary>
    public delegate void GetCrystalsEvent(int crystalsCount);
    public static event GetCrystalsEvent OnGetCrystals;

    public Bonus_type bonus_type;
    public int bonusValue = 1;
    /// <summary>
    /// A relative weight read by Bonus_Spawner, not a percentage.
    /// </summary>
    public int dropChance = 1;

    Transform target;

    float maxLifeTime = 20f;

	// Use this for initialization
	void Start () {
	
	}

    void OnEnable()
    {
        // Clears any lifetime coroutine left from an earlier use before starting a fresh 20 s
        // count.
        StopAllCoroutines();
        StartCoroutine(lifetime());
    }
	
    public int getDropChance()
    {
        return dropChance;
    }

    public string getType()
    {
        // Returns the enum member name, such as "health"; Bonus_Spawner compares against that
        // string.
        return bonus_type.ToString();
    }

    /// <summary>
    /// True while a FindPlayer search is pending, so only one search runs at a time.
    /// </summary>
    bool cooldown;

	// Update is called once per frame
	void Update () {
        if (target != null)
        {
            cooldown = false;
        }
        else if (!cooldown)
        {
            StartCoroutine(FindPlayer());
        }

        if ((target != null) && Vector3.Distance(transform.position, target.position) < 2.5f)
        {
            // Moves a fraction of the remaining gap each frame, 7 × deltaTime; at 60 fps that is
            // about 12 % per frame, so the pickup eases in.
            transform.position = Vector3.Lerp(transform.position, target.position, Time.deltaTime * 7f);
        }
	}

    IEnumerator FindPlayer()
    {
        cooldown = true;
        // Real time is used, so the pause is 0.3 s even when the time scale is 0.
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

    void OnDisable(){
        // Stopping a pending FindPlayer would leave cooldown stuck at true, so it is reset here
        // for the next enable.
        StopAllCoroutines();
        cooldown = false;
    }

    IEnumerator lifetime()
    {
        float lifetime = 0f;
        while (lifetime < maxLifeTime)
        {
            // Scaled time, so the 20 s lifetime stretches when the game slows.
            lifetime += Time.deltaTime;
            yield return 0;
        }
        gameObject.Recycle();
    }

    void OnTriggerEnter(Collider other)
    {
        // Matched by object name, not tag; other colliders are ignored and the bonus stays.
        if (other.gameObject.name == "Player")
        {
            switch (bonus_type)
            {
                case Bonus_type.health:
                    // A missing component throws and is logged; the bonus is still recycled below.
                    try
                    {
                        other.transform.GetComponent<CharacterStats>().TakeHealth(bonusValue);
                        other.transform.GetComponent<CharacterStats>().visualiseBonus();
                    }
                    catch
                    {
                        Debug.Log("can't recieve health bonus");
                    }
                    break;
                case Bonus_type.force_field:
                    try
                    {
                        // Turning the child off and back on re-runs its enable logic, restarting
                        // the field even if it was already active.
                        other.transform.FindChild("ForceField").gameObject.SetActive(false);
                        other.transform.FindChild("ForceField").gameObject.SetActive(true);
                        
                        other.transform.GetComponent<CharacterStats>().visualiseBonus();
                    }
                    catch
                    {
                        Debug.Log("can't activate force field");
                    }
                  break;
                case Bonus_type.ammo_shotgun:
                    // weaponNum picks the child "Weapon_<n>" under "WeaponPlatform"; for example,
                    // the rocket bonus targets "Weapon_3".
                    recieveBonusAmmo(other, 2); 
                  break;
                case Bonus_type.ammo_rocket:
                    recieveBonusAmmo(other, 3);
                    break;
                case Bonus_type.ammo_railgun:
                    recieveBonusAmmo(other, 4);
                    break;
                case Bonus_type.ammo_plasmagun:
                    recieveBonusAmmo(other, 5);
                    break;
                case Bonus_type.ammo_drone:
                    recieveBonusAmmo(other, 6);
                    break;
                case Bonus_type.crystals:
                    OnGetCrystals(1);
                    break;
            }
            // Reached for every type, including after a logged failure.
            gameObject.Recycle();
        }
    }

    /// <summary>
    /// A missing transform or component anywhere on the path throws, which skips the remaining
    /// steps and logs a message.
    /// </summary>
    void recieveBonusAmmo(Collider reciever, int weaponNum)
    {
        try
        {
            reciever.transform.FindChild("WeaponPlatform").FindChild("Weapon_" + weaponNum).
                GetComponent<Shooter>().recieveBonusAmmo();
            reciever.transform.FindChild("WeaponPlatform").FindChild("Weapon_" + weaponNum).
                GetComponent<Shooter>().setButtonText();
            reciever.transform.GetComponent<CharacterStats>().visualiseBonus();
        }
        catch
        {
            Debug.Log("can't recieve ammo bonus");
        }
    }

    public enum Bonus_type
    {
        health,
        ammo_shotgun,
        ammo_rocket,
        ammo_railgun,
        ammo_plasmagun,
        ammo_drone,
        force_field,
        crystals
    }
}
