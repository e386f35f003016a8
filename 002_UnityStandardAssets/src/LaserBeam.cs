/*
 * Draws a short-lived beam with a LineRenderer along the object's forward axis and damages
 * whatever the beam's ray hits. OnEnable starts wait(), which runs Shoot one frame later. Shoot
 * goes through three timed phases: a thin beam for the first 75% of warmUpLifetime, a width ramp
 * for the last 25%, then a damaging phase until maxLifeTime. In the damaging phase a hit lands at
 * most once per hetEverySeconds, and at the end the object deactivates itself.
 */
using UnityEngine;
using System.Collections;

public class LaserBeam : MonoBehaviour {
    public GameObject hitEffectPrefab;
    public float maxBeamPower = 0.3f;
    public float warmUpLifetime = 0.4f;
    public float maxLifeTime = 1f;
    public float hetEverySeconds = 0.2f;
    public float damage;
    public float stopForce;
    public float maxHitDistance;
    float beamPower = 0.1f;
    float lifetime;
    bool hitCooldown = false;
    RaycastHit rcHit;
    LineRenderer lr;
    GameObject hitEffect;
    Quaternion rotation;
    CharacterStats characterStats;
    HomingMissle homingMissle;


    void Start() {
        hitEffectPrefab.CreatePool(10);
        // Spawn is called on the prefab reference itself, after CreatePool has been called on it
        // here.
        hitEffect = hitEffectPrefab;
    }

    void OnEnable() {
        // Clears any Shoot or cooldown left from an earlier activation before a new shot starts.
        StopAllCoroutines();
        lr = GetComponent<LineRenderer>();   
        hitCooldown = false;
        StartCoroutine(wait());
    }

    void OnDisable() {
        StopAllCoroutines();
    }

    IEnumerator Shoot() {
        lifetime = 0f;
        beamPower = 0.1f;
        lr.SetWidth(beamPower, beamPower);
        // During warm-up only the end point follows the ray. A miss leaves the previous end point
        // unchanged.
        while (lifetime < warmUpLifetime * 0.75f) {
            if (Physics.Raycast(transform.position, transform.forward, out rcHit)) {
                lr.SetPosition(1, new Vector3(0f, 0f, rcHit.distance));
            }
            lifetime += Time.deltaTime;
            yield return 0;
        } 
        while (lifetime < warmUpLifetime) {
            // Width rises from 0 at 75% of warm-up to maxBeamPower at 100%. Example: warm-up 0.4
            // and max 0.3 at lifetime 0.35 give (0.35 - 0.3) / 0.1 * 0.3 = 0.15.
            beamPower = (lifetime - warmUpLifetime * 0.75f) / (warmUpLifetime * 0.25f) * maxBeamPower;
            lr.SetWidth(beamPower, beamPower);
            if (Physics.Raycast(transform.position, transform.forward, out rcHit)) {
                lr.SetPosition(1, new Vector3(0f, 0f, rcHit.distance));
            }
            lifetime += Time.deltaTime;
            yield return 0;
        }
        
        while (lifetime < maxLifeTime) {
            if (Physics.Raycast(transform.position, transform.forward, out rcHit)) {
                lr.SetPosition(1, new Vector3(0f, 0f, rcHit.distance));
                if (!hitCooldown) {
                    rotation = Quaternion.LookRotation(rcHit.normal);
                    hitEffect.Spawn(rcHit.point, rotation);
                    characterStats = rcHit.collider.transform.root.GetComponent<CharacterStats>();
                    // Skips damage for a collider tagged ForceField or carrying the same tag as
                    // this beam's root object.
                    if (characterStats != null && rcHit.collider.transform.tag != "ForceField" && rcHit.collider.transform.tag != this.transform.root.tag) {
                        characterStats.TakeDamage(damage, rcHit.point);
                    }
                    // Missiles hit by the beam also take damage, so the beam can shoot them down.
                    homingMissle = rcHit.collider.transform.root.GetComponent<HomingMissle>();
                    if (homingMissle != null) {
                        homingMissle.TakeDamage(damage, rcHit.point);
                    }
                    // Sets hitCooldown until hetEverySeconds pass, limiting hits to one per
                    // interval while the beam still tracks the ray every frame.
                    StartCoroutine(hitCooldownCour());
                }
                
            }
            else {
                // The ray has no length limit, but on a miss the beam is drawn out to
                // maxHitDistance.
                lr.SetPosition(1, new Vector3(0f,0f,maxHitDistance));
            }
            lifetime += Time.deltaTime;
            yield return 0;
        }
        // Deactivating triggers OnDisable, which stops the remaining coroutines.
        this.transform.gameObject.SetActive(false);
        
    }

    IEnumerator wait() {
        yield return 0;
        StartCoroutine(Shoot());
    }

    IEnumerator hitCooldownCour() {
        hitCooldown = true;
        float waitTime = 0f;
        while (waitTime < hetEverySeconds) {
            waitTime += Time.deltaTime;
            yield return 0;
        }
        hitCooldown = false;
    }

    void Update() {
    }
}
