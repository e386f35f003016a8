/*
 * Moves a pooled projectile along its own forward axis each frame until it has covered
 * shootDistance, then recycles it. On trigger contact with anything but a bonus or another bullet,
 * it spawns a hit effect, damages the root's CharacterStats and recycles. Start builds the pools
 * for the two hit effects.
 */
using UnityEngine;
using System.Collections;

public class SlowBullet : MonoBehaviour {

    public GameObject hitEffectPrefab;
    public GameObject hitEffectPrefabWall;
    public float shootDistance;
    public float shellSpeed;
    public float damage;
    public bool checkHitDistance;
    public string safeTag;
    
    private GameObject hitEffect;

    private Vector3 hitPoint;
    private float travelledDistance;
    private Rigidbody rb;
    /// <summary>
    /// 256 is bit 8, so only objects on layer 8 count as floor.
    /// </summary>
    private int layerMaskFloor = 256; 


    void Start () {
        if (hitEffectPrefab != null) { hitEffectPrefab.CreatePool(15); }
        if (hitEffectPrefabWall != null) { hitEffectPrefabWall.CreatePool(10); }
    }

    void OnEnable() {
        travelledDistance = 0;
        StartCoroutine(PlasmaBallFly());
    }

    void OnDisable() {
        StopAllCoroutines();
    }

    /// <summary>
    /// Waits one frame after enabling before the movement starts.
    /// </summary>
    private IEnumerator PlasmaBallFly() {
        yield return 0;
        StartCoroutine(CheckFlyDistance());
    }

    private IEnumerator CheckFlyDistance()
    {
        travelledDistance = 0;
        while (travelledDistance < shootDistance)
        {
            travelledDistance += (shellSpeed * Time.deltaTime);
            // The position moves 1.2 times the distance counted, so shootDistance 10 gives a path
            // of about 12 units.
            transform.position += transform.forward * (1.2f * shellSpeed * Time.deltaTime);
            yield return 0;
        }
        gameObject.Recycle();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag != "Bonus" && other.tag != "Bullet")
        {
            if (1 << other.transform.gameObject.layer == layerMaskFloor && hitEffectPrefabWall!= null)//if we collide with floor
            {
                hitEffect = hitEffectPrefabWall;
            }
            else
            {
                hitEffect = hitEffectPrefab;
            }

            // With checkHitDistance, a contact before the first movement step spawns no effect and
            // deals no damage, but the bullet is still recycled.
            if (checkHitDistance && travelledDistance > 0 || !checkHitDistance)
            {
                // The effect point uses the target's x and z at the bullet's height.
                Vector3 spawnpoint = new Vector3(other.transform.position.x, transform.position.y, other.transform.position.z);
                Vector3 direction = spawnpoint - transform.position;

                Quaternion boomDirection = Quaternion.LookRotation(-direction);
                // spawnpoint plus 1.01 times (bullet minus spawnpoint) puts the effect 1% past the
                // bullet, on the side away from the target.
                Vector3 boomOffset = Vector3.Scale(transform.position - spawnpoint, new Vector3(1.01f, 1.01f, 1.01f));

                hitEffect.Spawn(spawnpoint + boomOffset, boomDirection); //spawn hitEffect

                CharacterStats target = other.transform.root.GetComponent<CharacterStats>();  //find target's statics

                // Force fields and objects tagged with safeTag take no damage.
                if (target != null && other.transform.tag != "ForceField" && other.transform.tag != safeTag) { target.TakeDamage(damage, transform.position); } //if there is a target recieve damage
            }
           gameObject.Recycle();
        }
    }
}
