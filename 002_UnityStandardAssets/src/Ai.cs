/*
 * Drives a NavMesh-moving unit with a rotating weapon platform that tracks and shoots the nearest
 * object carrying targetTag, or follows a protectable object. Update runs every frame and starts
 * throttled coroutines that rescan for targets, pick movement destinations and cache line-of-sight
 * results. Each coroutine is guarded by a boolean cooldown flag, so repeated starts return at
 * once. FixedUpdate measures the target's per-step displacement and derives one lead point for
 * aiming and one for walking, which Update turns the platform toward and hands to the agent. The
 * object needs children named WeaponPlatform and Eye, and a Weapon_ child under the platform.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ai : MonoBehaviour
{
    public string targetTag;
    public string protectableTag;
    public bool alwaysMove;

    public float scanRadius;
    public float shootRadius;
    public float rotationSpeed;
    public float rescanCooldownTime;
    public float thinkCooldownTime = 0.3f;
    public float angelToShoot = 15f;


    private Transform targetTransform;
    /// <summary>
    /// Displacement of the target over one physics step, not a per-second velocity; FixedUpdate
    /// multiplies it by step counts.
    /// </summary>
    private Vector3 targetSpeed;
    private Vector3 targetPositionCorrected;
    private Vector3 targetPositionCorrectedWalk;
    private float mySpeed;
    private float targetDistance;
    private float distanceToTarget;
    private float walkTimeToTarget;
    private float shellTimeToTarget;
    private float rs;
    private float waitTime;
    private float stwaitTime;
    private float lookForNewTargetWaitTime;

    private GameObject[] targets;
    private GameObject target;
    private Shooter shooter;
    private Hover hover;
    private NavMeshAgent navMeshAgent;
    private Transform protectableObjectTransform;

    /// <summary>
    /// Cooldown flags: each is set when its coroutine starts and cleared when it finishes, so at
    /// most one instance of each coroutine runs at a time.
    /// </summary>
    private bool lookingForTarget;
    private bool rescanCooldown;
    private bool setTargetPosCoolDown;

    private bool canSeeCoolDown;
    private bool canSeeTarget;

    private bool calculateDirection;
    /// <summary>
    /// Taken from the active weapon in activateWeapon; zero turns off aim lead.
    /// </summary>
    private float shellSpeed;

    private Quaternion rotationToTarget;
    private Vector3 directionToTarget;
    private Vector3 rayDirection;
    // Списки для контролируемого позиционирования множества орудий.
    private ArrayList shooters = new ArrayList();

    private int weaponNum = 1;
    private Transform weaponPlatform;
    private Transform eyePoint;

    private Quaternion startRotation;

    private Vector3 oneFrameAgo = Vector3.zero;
    private Vector3 targetPosFrameAgo;
    private Vector3 myPosFrameAgo;


    private Shooter shooterScript;

    private static Dictionary<string, int> wm;

    private int layerMask = 257;    // = 000100000001 - только слои 0 и 8.

    void OnEnable()
    {
        // A root named, for example, "Player(Clone)" is renamed to plain "Player".
        if (transform.root.gameObject.name.StartsWith("Player"))
            transform.root.gameObject.name = "Player";

        targetTransform = null;
        lookingForTarget = false;

        navMeshAgent = gameObject.GetComponent<NavMeshAgent>();
        mySpeed = navMeshAgent.speed;

        NavMeshHit hit;
        // Moves the unit onto the nearest NavMesh point within 500 units before the agent is used.
        if (NavMesh.SamplePosition(gameObject.transform.position, out hit, 500f, NavMesh.AllAreas))
        {
            gameObject.transform.position = hit.position;
        }
        else
        {
            Debug.LogError("Could not find position on NavMesh!");
        }
        // Turning the agent off and on again makes it attach at the snapped position.
        navMeshAgent.enabled = false;
        navMeshAgent.enabled = true;

        // Searches the whole hierarchy, including inactive children; if a name occurs twice, the
        // last match wins.
        foreach (Transform child in transform.root.GetComponentsInChildren<Transform>(true))
        {
            switch (child.name)
            {
                case "WeaponPlatform":
                    weaponPlatform = child;
                    break;
                case "Eye":
                    eyePoint = child;
                    break;
            }
        }

        // Remembered so the platform can ease back to it when no target is in range.
        startRotation = weaponPlatform.transform.localRotation;
        activateWeapon(weaponNum);

        targetTransform = null;
        lookingForTarget = false;

        canSeeCoolDown = false;
        canSeeTarget = false;

        setTargetPosCoolDown = false;
    }

    void OnDisable()
    {
        if (navMeshAgent.enabled)
        {
            navMeshAgent.enabled = false;
        }

        targetTransform = null;
        protectableObjectTransform = null;
        // Coroutines are stopped below, so their cooldown flags are cleared here; otherwise they
        // would stay set and block those coroutines after re-enabling.
        rescanCooldown = false;
        lookingForTarget = false;
        setTargetPosCoolDown = false;

        StopAllCoroutines();
    }

    /// <summary>
    /// Started every frame by Update, but only the first start runs. It waits rescanCooldownTime
    /// and then triggers a search, so searches repeat at that interval even while a target is held.
    /// </summary>
    IEnumerator rescan()
    {
        if (rescanCooldown == false)
        {
            rescanCooldown = true;

            waitTime = 0;
            while (waitTime < rescanCooldownTime)
            {
                waitTime += Time.deltaTime;
                yield return 0;
            }

            StartCoroutine(lookForNewTarget());
            rescanCooldown = false;
        }
    }

    IEnumerator lookForNewTarget()
    {
        if (lookingForTarget == false)
        {
            lookingForTarget = true;

            lookForNewTargetWaitTime = 0f;
            // The search itself is delayed by twice thinkCooldownTime, for example 0.6 s with the
            // default 0.3.
            while (lookForNewTargetWaitTime < thinkCooldownTime * 2f)
            {
                lookForNewTargetWaitTime += Time.deltaTime;
                yield return 0;
            }

            Transform previousTarget = targetTransform;
            targetTransform = findNewTarget(targetTag);
            // A new target's speed is measured from its own position, not from the previous one's.
            if (targetTransform != null && targetTransform != previousTarget)
            {
                oneFrameAgo = targetTransform.position;
            }
            // The protectable object is looked up only while none is held; once found, it is kept.
            if (protectableTag != string.Empty && protectableObjectTransform == null)
            {
                protectableObjectTransform = findNewTarget(protectableTag);
            }
            lookingForTarget = false;
        }
    }

    void FixedUpdate()
    {
        if (targetTransform != null)
        {
            // Inside FixedUpdate, Time.deltaTime is the fixed step, so dividing a time by it
            // counts physics steps.
            targetSpeed = (targetTransform.position - oneFrameAgo);
            oneFrameAgo = targetTransform.position;
            distanceToTarget = Vector3.Distance(targetTransform.position, transform.position);
            if (calculateDirection == true)
            {
                if (shellSpeed == 0f)
                {
                    targetPositionCorrected = targetTransform.position;
                }
                else
                {
                    // Example: distance 30 and shellSpeed 60 give 0.5; with a 0.02 step that is 25
                    // steps, so a target moving 0.1 per step is led by 2.5 units.
                    shellTimeToTarget = distanceToTarget / shellSpeed;
                    targetPositionCorrected = targetTransform.position + targetSpeed * (shellTimeToTarget / Time.deltaTime);
                    // Lead is applied only horizontally; the height stays the target's own.
                    targetPositionCorrected = new Vector3(targetPositionCorrected.x, targetTransform.position.y, targetPositionCorrected.z);
                }
            }

            // Walking lead uses the agent's speed and only half the predicted travel. For example,
            // 20 units at speed 5 is 4 s, or 200 steps of 0.02, so 0.1 per step gives a 10-unit
            // lead.
            walkTimeToTarget = (distanceToTarget / mySpeed) / Time.deltaTime;
            targetPositionCorrectedWalk = targetTransform.position + 0.5f * targetSpeed * walkTimeToTarget;
            targetPositionCorrectedWalk.y = targetTransform.position.y;
        }
    }

    void Update()
    {
        // Runs every frame; the cooldown flag inside rescan makes extra starts end immediately.
        StartCoroutine(rescan());

        // if current target is null, find new one
        if (targetTransform == null || !targetTransform.gameObject.activeSelf)
        {
            // An inactive target counts as lost too: firing stops, a search starts, and the
            // platform sweeps around the unit's up axis at a third of rotationSpeed.
            startFire(false);
            StartCoroutine(lookForNewTarget());
            weaponPlatform.RotateAround(weaponPlatform.position, transform.up, Time.deltaTime * rotationSpeed / 3f);
        }
        else if ((Vector3.Distance(targetTransform.position, transform.position) <= shootRadius) && canSee(targetTransform.position))
        { //Цель в радиусе поражения
            calculateDirection = true;

            // Aims at the lead point from FixedUpdate; setting calculateDirection above is what
            // keeps that point updated.
            directionToTarget = (targetPositionCorrected - weaponPlatform.position).normalized;
            rotationToTarget = Quaternion.LookRotation(directionToTarget);

            //Стволы наводятся пропорционально углополму расстоянию до цели, а не равномерно, как хотелось изначально
            float angle = Quaternion.Angle(weaponPlatform.rotation, rotationToTarget);
            // Turn time grows sublinearly with the angle. For example, 64 degrees gives about 18.4
            // / rotationSpeed, which is 1.84 s at speed 10 and a Slerp step of about 0.011 per
            // 0.02 s frame.
            float turnTime = Mathf.Pow(angle, 0.7f) / rotationSpeed;
            // At zero angle turnTime is 0 and the division gives infinity, so Min caps the step at 1
            // and the platform snaps.
            float step = Mathf.Min(1, Time.deltaTime / turnTime);
            weaponPlatform.rotation = Quaternion.Slerp(weaponPlatform.rotation, rotationToTarget, step);
            if (Mathf.Abs(angle) < angelToShoot)
            {
                startFire(true);
            }
            else
            {
                startFire(false);
            }
            if (alwaysMove && !setTargetPosCoolDown)
            {
                // The point on the circle is laid on the ground plane (x, z).
                Vector2 circle = Random.insideUnitCircle.normalized;
                Vector3 circlePoint = new Vector3(circle.x, 0f, circle.y);
                // Example: with shootRadius 20, the offset lands 15 to 20 units from the centre.
                circlePoint = circlePoint * Random.Range(shootRadius * 0.75f, shootRadius);
                // Near the predicted target, the unit circles it at that distance; otherwise it
                // only shuffles a quarter of the offset around its own position.
                if (Vector3.Distance(targetPositionCorrectedWalk, transform.position) < shootRadius)
                {
                    StartCoroutine(setTargetPosCour(targetPositionCorrectedWalk + circlePoint));
                }
                else
                {
                    StartCoroutine(setTargetPosCour(transform.position + circlePoint * 0.25f));
                }
            }
        } // конец if цели в поражении
        else
        { // блок цели вне поражения
            calculateDirection = false;
            startFire(false);
            if (protectableObjectTransform == null)
            {
                // Chases the walking lead point only when there is nothing to protect.
                StartCoroutine(setTargetPosCour(targetPositionCorrectedWalk));
            }

            // Eases the platform back toward its starting local rotation by a fraction of
            // deltaTime each frame.
            weaponPlatform.transform.localRotation = Quaternion.Slerp(weaponPlatform.transform.localRotation, startRotation, Time.deltaTime); // возвращаем пушку назад
        } // конец блока цели вне поражения

        // StartCoroutine runs a coroutine up to its first yield at once, so whichever
        // setTargetPosCour started first this frame holds the cooldown; while strafing, this call
        // returns immediately.
        if (protectableObjectTransform != null)
        {
            StartCoroutine(setTargetPosCour(protectableObjectTransform.position));
        }
    }


    /// <summary>
    /// Callers pass a new destination every frame, but the cooldown lets only one through per
    /// thinkCooldownTime.
    /// </summary>
    IEnumerator setTargetPosCour(Vector3 destination)
    {
        if (setTargetPosCoolDown == false)
        {
            setTargetPosCoolDown = true;

            if (navMeshAgent.enabled == false)
            {
                // A disabled agent starts the wait at 0.1, so it is re-enabled that much sooner.
                stwaitTime = 0.1f;
            }
            else
            {
                stwaitTime = 0;
            }

            while (stwaitTime < thinkCooldownTime)
            {
                stwaitTime += Time.deltaTime;
                yield return 0;
            }

            if (navMeshAgent.enabled == false)
            {
                navMeshAgent.enabled = true;
            }

            // The destination is dropped if both the target and the protectable object were lost
            // during the wait.
            if (targetTransform != null || protectableObjectTransform != null)
            {
                if (navMeshAgent != null && navMeshAgent.enabled == true)
                {
                    navMeshAgent.SetDestination(destination);
                }
            }

            setTargetPosCoolDown = false;
        }
    }

    Transform findNewTarget(string tag)
    {

        // 1000 acts as "nothing found", so objects 1000 units or farther are never returned, even
        // if scanRadius is larger.
        targetDistance = 1000f;
        target = null;

        targets = GameObject.FindGameObjectsWithTag(tag);
        foreach (GameObject go in targets)
        {
            // The unit's own object is skipped in case it carries the same tag.
            if (Vector3.Distance(go.transform.position, transform.position) < scanRadius && go != gameObject)
            {
                float distance = Vector3.Distance(go.transform.position, transform.position);
                if (distance < targetDistance)
                {
                    targetDistance = distance;
                    target = go;
                }
            }
        }

        if (targetDistance < 1000f)
        {
            return target.transform;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Only holds canSeeCoolDown for thinkCooldownTime; until it clears, canSee returns its last
    /// result.
    /// </summary>
    IEnumerator canSeeCour()
    {
        if (canSeeCoolDown == false)
        {
            canSeeCoolDown = true;
            float stwaitTime = 0;
            while (stwaitTime < thinkCooldownTime)
            {
                stwaitTime += Time.deltaTime;
                yield return 0;
            }
            canSeeCoolDown = false;
        }
    }

    bool canSee(Vector3 targetPosition)
    {
        if (!canSeeCoolDown)
        {
            RaycastHit hit;
            rayDirection = targetPosition - eyePoint.position;
            if (Physics.Raycast(eyePoint.position, rayDirection, out hit, 1000f, layerMask))
            {
                // Counts as seen only when the hit transform's position equals targetPosition
                // exactly; a hit on any other object reads as blocked.
                if (hit.transform.position == targetPosition)
                {
                    canSeeTarget = true;
                }
                else
                {
                    canSeeTarget = false;
                }
            }
            else
            {
                canSeeTarget = false;
            }
            StartCoroutine(canSeeCour());
        }
        return canSeeTarget;
    }

    public void SetProtectableTarget(Transform protectable)
    {
        // The tag is read from the root so later searches in lookForNewTarget use the same tag.
        protectableTag = protectable.root.tag;
        protectableObjectTransform = protectable;
    }

    private void startFire(bool fire)
    {
        foreach (Shooter sh in shooters)
        {
            if (fire)
                sh.StartFire();
            else
                sh.StopFire();
        }
    }

    /// <summary>
    /// Only direct children of the platform are checked. weaponNum 1 selects "Weapon_1" and
    /// disables every other "Weapon_" child. If none matches, shooters stays empty and shellSpeed
    /// keeps its previous value.
    /// </summary>
    void activateWeapon(int weaponNum)
    { //делаем видимым выбранное орудие и деактивируем не выбранные
        shooters.Clear();

        foreach (Transform child in weaponPlatform)
        {
            if (child.name.StartsWith("Weapon_"))
                child.gameObject.SetActive(false);

            if (child.name == "Weapon_" + weaponNum)
            {
                child.gameObject.SetActive(true);
                shooterScript = child.gameObject.GetComponent<Shooter>();
                shellSpeed = shooterScript.getBulletSpeed();
                shooters.Add(shooterScript);
            }
        }
    }
}
