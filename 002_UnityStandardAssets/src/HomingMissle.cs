/*
 * Flies a projectile forward every frame, locks onto the nearest object tagged targetTag after a
 * delay, steers toward a predicted point, and explodes on collision, on trigger contact, when its
 * health runs out or when its lifetime ends. OnEnable resets the per-flight state and starts two
 * coroutines. wait() lets movement begin one frame later and starts the lifetime timer, and
 * waitForLock() picks the target after timeBeforeLock seconds. Update turns toward that target's
 * predicted position while it is set. explode() damages nearby tagged roots with a distance
 * falloff and then hands the object to Recycle.
 */
using UnityEngine;
using System.Collections;

public class HomingMissle : MonoBehaviour {
    public string targetTag = "Player";
    public GameObject explosionEffect;
    public float maxLifeTime;
    public float timeBeforeLock;
    /// <summary>
    /// Far larger than the 30-unit cut-off in findNewTarget, so in practice that cut-off decides
    /// which objects can be locked.
    /// </summary>
    float scanRadius = 1000f;
    public float homingSensitivity;
    public float shellSpeed;
    [Header("Explosion damage")]
    public float damage;
    public float explosionPower;
    public float explosionRadius;
    public float startHealth;
    Vector3 hitPoint;
    
    Transform LockOnTarget;
    bool start = false;
    bool changeDirectionCooldown = false;
    GameObject target;
    Vector3 oneFrameAgo;
    Vector3 targetPositionCorrected;
    Vector3 relativePos;
    Vector3 targetSpeed;
    Quaternion rotation;
    float lifetime;
    float coolDownTime;
    float maxCoolDownTime = 0.1f;
    float currentHealth;
    float distanceToTarget;
    float shellTimeToTarget;
    float targetDistance;
    GameObject[] targets;
    Collider[] colliders;
    int maxHits;
    int hits;

    void Start() {
        explosionEffect.CreatePool(5);
    }

    /// <summary>
    /// Health, lock and flags are reset here so that each enable starts a new flight.
    /// </summary>
    void OnEnable() {
        start = false;
        StartCoroutine(wait());
        StartCoroutine(waitForLock());
        currentHealth = startHealth;
        changeDirectionCooldown = false;
        LockOnTarget = null;
    }

    /// <summary>
    /// Stops the lifetime, lock and cooldown coroutines so that a disabled missile neither explodes
    /// nor locks later.
    /// </summary>
    void OnDisable() {
        StopAllCoroutines();
    }

    /// <summary>
    /// Waits one frame before the missile moves and before missleFlight starts counting lifetime.
    /// </summary>
    IEnumerator wait() {
        yield return 0;
        start = true;
        StartCoroutine(missleFlight());
    }

    /// <summary>
    /// Makes one lock attempt. If nothing is in range at that moment, LockOnTarget stays null and
    /// the missile flies straight until it explodes.
    /// </summary>
    IEnumerator waitForLock() {
        float waitTime = 0f;
        while (waitTime < timeBeforeLock) {
            waitTime += Time.deltaTime;
            yield return 0;
        }
        LockOnTarget = findNewTarget();
    }

    /// <summary>
    /// Called by LaserBeam when the beam hits this missile. Health is refilled from startHealth in
    /// OnEnable, and the missile explodes once health reaches zero or below.
    /// </summary>
    public void TakeDamage(float damage, Vector3 hitPoint) {
        currentHealth -= damage;
        if (currentHealth <= 0f) {
            explode();
        }
    }

    void Update() {
        if (start) {
            if (LockOnTarget != null && !changeDirectionCooldown) {
                if (!changeDirectionCooldown) {
                    // Displacement of the target since the last steering update, so it is a
                    // per-frame velocity, not a per-second one.
                    targetSpeed = LockOnTarget.position - oneFrameAgo;
                    oneFrameAgo = LockOnTarget.position;
                    distanceToTarget = Vector3.Distance(LockOnTarget.position, transform.position);
                    shellTimeToTarget = distanceToTarget / shellSpeed;
                    // Converts time-to-impact into frames to project the target forward. Example:
                    // distance 50 and shellSpeed 25 give 2 s; at deltaTime 0.02 that is 100
                    // frames, and a target moving 0.1 per frame is led by 10 units.
                    targetPositionCorrected = LockOnTarget.position + targetSpeed * (shellTimeToTarget / Time.deltaTime);
                    // The aim height differs from the missile's own height by three times the real
                    // difference. Example: target y 2 and missile y 5 give an aim y of -4, so the
                    // gap is -9 instead of -3.
                    targetPositionCorrected.y = 3f * LockOnTarget.position.y - 2f * transform.position.y;
                    relativePos = targetPositionCorrected - transform.position;
                    StartCoroutine(coolDown());
                }

                rotation = Quaternion.LookRotation(relativePos);
                // Turns a fraction of the remaining angle each frame. Example: homingSensitivity 2
                // at deltaTime 0.02 covers 4% per frame.
                transform.rotation = Quaternion.Slerp(transform.rotation, rotation, homingSensitivity*Time.deltaTime);
            }
            // Thrust is always along the local forward axis, locked or not, so steering works only
            // through rotation.
            transform.Translate(0f, 0f, shellSpeed*Time.deltaTime, Space.Self);
        }
    }

    IEnumerator coolDown() {
        changeDirectionCooldown = true;
        coolDownTime = 0.3f;
        while (coolDownTime < maxCoolDownTime) {
            coolDownTime += Time.deltaTime;
            yield return 0;
        }
        changeDirectionCooldown = false;

    }

    /// <summary>
    /// Started by wait(); reaching maxLifeTime detonates the missile even without a hit.
    /// </summary>
    IEnumerator missleFlight() {
        lifetime = 0f;
        while (lifetime < maxLifeTime) {
            lifetime += Time.deltaTime;
            yield return 0;
        }
        explode();
    }

    /// <summary>
    /// Returns the nearest tagged object closer than 30 units, or null. target is only reassigned
    /// when a closer candidate is found.
    /// </summary>
    Transform findNewTarget() {
        targetDistance = 30f;
        targets = GameObject.FindGameObjectsWithTag(targetTag);
        foreach (GameObject go in targets) {
            if (Vector3.Distance(go.transform.position, transform.position) < scanRadius) {
                float currentDistance = Vector3.Distance(go.transform.position, transform.position);
                if (currentDistance < targetDistance) {
                    targetDistance = currentDistance;
                    target = go;
                }
            }
        }
        // targetDistance drops below 30 only if some candidate passed, so target here is one
        // chosen in this call.
        if (targetDistance < 30f)
            return target.transform;
        else return null;
    }

    void explode() {
        // Impacts within the first 0.1 s of flight skip the effect and the damage, but the object
        // is still recycled below.
        if (lifetime > 0.1f) {
            explosionEffect.Spawn(this.transform.position, this.transform.rotation);
            colliders = Physics.OverlapSphere(this.transform.position, explosionRadius);
            maxHits = 5;
            hits = 0;
            foreach (Collider col in colliders) {
                // At most five colliders are counted, and each counts even when it takes no
                // damage. A root with several colliders can be damaged and counted more than once.
                if (col.transform.root.tag == targetTag & hits < maxHits) {
                    // Linear falloff measured to the root position. Example: radius 10 and
                    // distance 4 give 0.6; roots farther out than the radius clamp to 0.
                    float dmgReductionMulti = 1 - (Vector3.Distance(col.transform.root.position, transform.position) / explosionRadius);
                    dmgReductionMulti = Mathf.Max(0f, dmgReductionMulti);
                    CharacterStats characterStats = col.transform.root.GetComponent<CharacterStats>();
                    // Colliders tagged ForceField are counted but deal no damage.
                    if (characterStats != null && col.tag != "ForceField") {
                        characterStats.TakeDamage(damage * dmgReductionMulti, this.transform.position);
                    }
                    hits++;
                }
            }
        }
        this.gameObject.Recycle();
    }

    /// <summary>
    /// Any physical contact or trigger entry detonates the missile, subject to the lifetime check
    /// in explode().
    /// </summary>
    void OnCollisionEnter(Collision collision) {
        explode();
    }

    void OnTriggerEnter(Collider other) {
        explode();
    }
}
