/*
 * Handles health, damage and death for both the player and enemies. OnEnable wires the health UI,
 * which is the named screen slider for the player and child HealthBar or HealthBarRing widgets for
 * others. It then resets health through setAlive, which also reports an enemy's arrival to the
 * Director. TakeDamage and TakeHealth change health, refresh the UI and call characterDeath at
 * zero. characterDeath updates the Director, spawns an effect, a dead body pushed away from the
 * last hit and possibly a Bonus_Spawner, then recycles this object; in demo mode the UI and the
 * game manager are left out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CharacterStats : MonoBehaviour {
    /// <summary>
    /// Subscribers receive "damage" or "bonus", and only the player raises it.
    /// </summary>
    public delegate void screenFlashEvent(string flashType);

    public static event screenFlashEvent screenFlash;

    public float maxHealth;
    public float currentHealth;
    public GameObject deathEffectPrefab;
    public GameObject deadBodyPrefab;
    public GameObject spownEffect;
    public GameObject bonusSpowner;

    public Material redFlashMaterial;

    /// <summary>
    /// Passed to the Director as power and power × 100 on spawn and death, and used as the drop
    /// strength of the bonus spawner.
    /// </summary>
    public int power = 1;
    /// <summary>
    /// 1 throws the whole body; 2 also copies the weapon platform's rotation to the body and pushes
    /// it more gently; any other value spawns no effect or body and does not recycle this object.
    /// </summary>
    public int deathType = 1;

    Color MaxHealthColor = new Color(0f, 1f, 0f, 0.5f);
    Color MiddleHealthColor = new Color(1f, 1f, 0f, 0.5f);
    Color MinHealthColor = new Color(1f, 0f, 0f, 1f);

    Transform healthBar;

    Slider healthSlider;
    Image healthSliderFillImage;
    GameObject healthSliderRing;
    Image healthSliderRingFillImage;

    bool demoMode;
    bool deathAnim;

    /// <summary>
    /// Guards TakeHealth against being entered again while it runs.
    /// </summary>
    bool lockColorChange;

    /// <summary>
    /// Armed while the player stays above 10 % health; it lets the orbital support mode fire once
    /// per drop below that mark.
    /// </summary>
    bool repaired;

    /// <summary>
    /// Last hit point, used by characterDeath to place the effect and aim the body's push.
    /// </summary>
    Vector3 hitPointPosition;

    Transform transf;
    Transform battlePlatform;
    Transform weaponPlatform;
    Transform deadWeaponPlatform;

    Vector3 lastPos;
    Quaternion lastRot;

    Director director;
    GameManager gameManager;

    Renderer[] renderers;
    Material[] prevMats;

    void Start()
    {
        // The player pools one dead body and one effect; every other character pools five of each.
        if (gameObject.transform.root.name == "Player")
        {
            deadBodyPrefab.CreatePool(1);
            deathEffectPrefab.CreatePool(1);
        }
        else
        {
            deadBodyPrefab.CreatePool(5);
            deathEffectPrefab.CreatePool(5);
        }

        if (bonusSpowner != null)
        {
            bonusSpowner.CreatePool(5);
        }

        renderers = transform.root.gameObject.GetComponentsInChildren<Renderer>();

        prevMats = new Material[renderers.Length];

        //store the materials here, according to your needs
        for (int i = 0; i < renderers.Length; i++)
        {
            // Reading .material gives each renderer its own material instance.
            prevMats[i] = renderers[i].material;
        }
    }

    void OnEnable()
    {
        // Read on every enable, so a pooled character picks up the current demo setting.
        demoMode = GameObject.Find("Director").GetComponent<Director>().demoMode;

        if (!demoMode)
        {
            // Root names that start with "Player" get the screen UI, while the other name checks
            // in this class need exactly "Player".
            if (transform.root.gameObject.name.StartsWith("Player"))
            {
                healthSlider = GameObject.Find("PlayerHealthSlider").GetComponent<Slider>();
                healthSliderFillImage = GameObject.Find("HealthSliderFill").GetComponent<Image>();
            }
            else
            {
                healthBar = transform.FindChild("HealthBar");
                healthSlider = GetComponentInChildren<Slider>();

                // Only direct children are searched for the ring.
                foreach (Transform child in transform)
                {
                    if (child.name == "HealthBarRing")
                    {
                        healthSliderRing = child.gameObject;
                    }
                }

                if (healthSliderRing != null)
                {
                    Debug.Log("ring founded");

                    foreach (Transform child in healthSliderRing.transform)
                    {
                        if (child.name == "HealthBarRingFillImage")
                        {
                            healthSliderRingFillImage = child.gameObject.GetComponent<Image>();
                            Debug.Log("ring founded");
                        }
                    }
                }
            }

            gameManager = GameObject.Find("Director").GetComponent<GameManager>();
        }

        director = GameObject.Find("Director").GetComponent<Director>();

        // The spawn effect waits one frame, then appears at the position held at that time.
        StartCoroutine(showSpownEffect());
        setAlive();
    }

    IEnumerator showSpownEffect()
    {
        yield return 0;
        if (spownEffect != null)
        {
            spownEffect.Spawn(transform.position, Quaternion.LookRotation(Vector3.up));
        }
    }

    public void TakeDamage(float damage, Vector3 hitPoint)
    {
        // Hits after death has started are ignored.
        if (!deathAnim)
        {
            currentHealth -= damage;
            hitPointPosition = hitPoint;

            if (!demoMode)
            {
                updateHealthSlider();
            }

            if (!demoMode && transform.root.name == "Player")
            {
                if (screenFlash != null)
                {
                    screenFlash("damage");
                }

                // A hit that leaves health above 10 % arms the trigger, and a hit that drops it to
                // 10 % or less while armed switches the game manager mode once. Example with max
                // 100: hits to 15 and then to 8 trigger it, and a later hit to 5 does not; after
                // healing, a hit that leaves 30 arms it again.
                if (currentHealth > maxHealth * 0.1f)
                {
                    repaired = true;
                }

                if (currentHealth <= maxHealth * 0.1f && repaired)
                {
                    gameManager.changeMode("orbitalsupportgameover");
                    repaired = false;
                }
            }

            // Health can go below zero; it is not clamped.
            if (currentHealth <= 0)
            {
                characterDeath();
            }
        }
    }

    public void TakeHealth(float health_bonus) //Just get health from bonus
    {
        if (!lockColorChange)
        {
            lockColorChange = true;

            // Only an object named "Player" is capped at maxHealth, so other characters can exceed
            // it.
            currentHealth += health_bonus;

            if (transform.name == "Player")
            {
                currentHealth = (currentHealth > maxHealth) ? maxHealth : currentHealth;
                if (!demoMode)
                {
                    updateHealthSlider();
                }
            }

            // A negative bonus can kill, unless death has already started.
            if (currentHealth <= 0 && !deathAnim)
            {
                characterDeath();
            }

            lockColorChange = false;
        }
    }

    public void Repair()
    {
        // Refills without the orbital support or death checks.
        currentHealth = maxHealth;

        if (transform.name == "Player" && !demoMode)
        {
            updateHealthSlider();
        }
    }

    public float getHealth()
    {
        // Fraction of max health: 30 of 120 gives 0.25.
        return currentHealth / maxHealth;
    }

    public void visualiseBonus()
    {
        if (screenFlash != null && transform.root.name == "Player")
            screenFlash("bonus");
    }

    void characterDeath()
    {
        // Only tagged enemies with nonzero power report to the Director, mirroring the arrival
        // call in setAlive.
        if (transform.tag == "Enemy" && power != 0)
        {
            director.updateBattleState(-1, -power, 0, power * 100);
        }

        // Set first so that damage arriving during death is ignored.
        deathAnim = true;

        transf = gameObject.transform;
        lastPos = transf.position;
        lastRot = transf.rotation;

        // The effect is placed at the hit height on the body's axis and faces away from the hit
        // point. effectOffset pushes it 10 % beyond the hit point horizontally.
        Vector3 bodyAxisAtHitHeight = new Vector3(lastPos.x, hitPointPosition.y, lastPos.z);
        Vector3 hitPointAtBodyHeight = new Vector3(hitPointPosition.x, lastPos.y, hitPointPosition.z);
        Quaternion deathEffectRotation = Quaternion.LookRotation(lastPos - bodyAxisAtHitHeight);
        // Example: body at (0,0,0) and hit at (1,2,0) give an axis point of (0,2,0) and an offset
        // of (1.1,0,0), so the effect spawns at (1.1,2,0).
        Vector3 effectOffset = Vector3.Scale(hitPointPosition - bodyAxisAtHitHeight, new Vector3(1.1f, 1f, 1.1f));

        // Includes inactive children; if a name repeats, the last match is kept.
        foreach (Transform child in transform.root.GetComponentsInChildren<Transform>(true))
        {
            if (child.name == "BattlePlatform")
            {
                battlePlatform = child;
            }
            if (child.name == "WeaponPlatform")
            {
                weaponPlatform = child;
            }
        }

        // A character without a battle platform passes the weapon platform's rotation to its dead
        // body.
        if (battlePlatform == null)
        {
            lastRot = weaponPlatform.rotation;
        }

        switch (deathType)
        {
            case 1:
                deathEffectPrefab.Spawn(bodyAxisAtHitHeight + effectOffset, deathEffectRotation);
                GameObject bodyFull = deadBodyPrefab.Spawn(lastPos, lastRot);
                Vector3 directionImpulse = lastPos - hitPointAtBodyHeight;
                // The impulse is scaled by the body's mass, so every body gets the same velocity
                // change of 5 units/s away from the hit.
                Vector3 forceVector = directionImpulse.normalized * bodyFull.GetComponent<Rigidbody>().mass * 5;
                bodyFull.GetComponent<Rigidbody>().AddForce(forceVector, ForceMode.Impulse);
                gameObject.Recycle();
                break;
            case 2:
                deathEffectPrefab.Spawn(bodyAxisAtHitHeight + effectOffset, deathEffectRotation);
                GameObject bodyWithoutHead = deadBodyPrefab.Spawn(lastPos, lastRot);
                foreach (Transform child in bodyWithoutHead.transform.root.GetComponentsInChildren<Transform>(true))
                {
                    switch (child.name)
                    {
                        case "WeaponPlatform":
                            deadWeaponPlatform = child;
                            break;
                    }
                }
                // The dead body's weapon platform copies the live one, so the body keeps its aim.
                deadWeaponPlatform.rotation = weaponPlatform.rotation;
                directionImpulse = lastPos - hitPointAtBodyHeight;
                // The push stays on the ground plane (X/Z), with a tenth of the type 1 force.
                directionImpulse = new Vector3(directionImpulse.x, 0, directionImpulse.z);
                forceVector = directionImpulse.normalized * bodyWithoutHead.GetComponent<Rigidbody>().mass * 0.5f;
                bodyWithoutHead.GetComponent<Rigidbody>().AddForce(forceVector, ForceMode.Impulse);
                gameObject.Recycle(); 
                break;
        }
        // Spawned even when the deathType spawned no body.
        if (bonusSpowner != null && !demoMode)
        {
            // setPower runs the drop roll at once, and the spawner then recycles itself.
            bonusSpowner.Spawn(lastPos, lastRot).GetComponent<Bonus_Spawner>().setPower(power);
        }

        // The game manager learns of the player's death only after all the spawning above.
        if (transform.root.name == "Player" && gameManager != null)
            gameManager.gameOver();
    }

    void updateHealthSlider()
    {
        if (healthSlider != null)
        {
            // The slider range is 0 to maxHealth, set in setAlive.
            healthSlider.value = currentHealth;
        }

        if (transform.root.gameObject.name.StartsWith("Player"))
        {
            // Above half health the fill goes from yellow toward green; at or below half, from red
            // toward yellow. Example: 75 % gives t = 0.5, halfway between yellow and green.
            if (currentHealth > maxHealth / 2)
            {
                healthSliderFillImage.color = Color.Lerp(MiddleHealthColor, MaxHealthColor, currentHealth / maxHealth * 2 - 1);
            }
            else
            {
                healthSliderFillImage.color = Color.Lerp(MinHealthColor, MiddleHealthColor, currentHealth / maxHealth * 2);
            }
        }

        // Toggling off and on re-runs the bar's enable logic so that it shows again after a
        // change.
        if (healthBar != null)
        {
            healthBar.gameObject.SetActive(false);
            healthBar.gameObject.SetActive(true);
        }

        if (healthSliderRing != null)
        {
            healthSliderRing.gameObject.SetActive(false);
            healthSliderRing.gameObject.SetActive(true);

            // fillAmount is the health fraction, for example 0.25 at a quarter of max health.
            healthSliderRingFillImage.fillAmount = currentHealth / maxHealth;
        }
    }

    public GameObject getDeadBodyPrefab()
    {
        return deadBodyPrefab;
    }

    void setAlive()
    {
        // Every enable starts at full health, including reuse from the pool.
        currentHealth = maxHealth;
        // Full health is above the orbital support threshold, so its trigger is armed.
        repaired = true;

        if (!demoMode)
        {
            if (healthSlider != null)
            {
                healthSlider.maxValue = maxHealth;
            }

            updateHealthSlider();
        }

        deathAnim = false;

        lockColorChange = false;

        // Passes +1, power and power × 100, while characterDeath passes −1 and −power with power ×
        // 100 in the last slot.
        if (transform.tag == "Enemy" && power != 0)
        {
            director.updateBattleState(1, power, power * 100, 0);
        }
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }
}
