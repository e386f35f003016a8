/*
 * Fires a short lightning beam from this object along its forward axis. One frame after enabling,
 * hit() raycasts once and shortens the beam to any hit within maxHitDistance. On such a hit it
 * spawns a hit effect and damages the hit root's CharacterStats. Shoot() then redraws a fresh
 * random arc of that length every frame for maxLifeTime seconds and calls Recycle on the object.
 * The LineRenderer works in local space, so vertex z is distance along the beam.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(LineRenderer))]
public class Lightning : MonoBehaviour
{
    // Effect parameters
        public float maxLifeTime = 0.3f;

	public GameObject hitEffectPrefab;
	public float damage;
	public float stopForce;
	public float maxHitDistance;
    public int NumberOfSegments = 12;
    public float Randomness = 0.01f;
    public float Radius = 10;

    public Color StartColor = Color.white;
    public Color EndColor = Color.white;

    // Local variables
    private LineRenderer lr;
    
    private float hitDistance;
    private Vector3 endPoint;
    
    void Start()
    {
		hitEffectPrefab.CreatePool (2);
    }
    
    void OnEnable()
	{
		StopAllCoroutines ();
		lr = GetComponent<LineRenderer> ();
		lr.useWorldSpace = false;

		lr.SetColors(StartColor, EndColor);

		StartCoroutine (wait ());
	}

	void OnDisable()
	{
		StopAllCoroutines ();
	}
    
    IEnumerator Shoot()
    {
            float lifetime = 0f;
            while (lifetime < maxLifeTime)
            {
                    lifetime += Time.deltaTime;
                    RenderLightning(hitDistance);
                    yield return 0;
            }
            gameObject.Recycle();
    }

    IEnumerator wait()
    {
            yield return 0;
            hit();
            StartCoroutine(Shoot());
    }

    private void hit()
    {
            RaycastHit hit;
            // Full length unless a hit in reach shortens it below.
            hitDistance = maxHitDistance;
            if (Physics.Raycast(transform.position, transform.forward, out hit))
            {
                    // Hits past maxHitDistance or on Bonus-tagged colliders are ignored, leaving
                    // the beam at full length with no effect or damage.
                    if (hit.collider && hit.distance < maxHitDistance && hit.collider.tag != "Bonus")
                    {
                            hitDistance = hit.distance;
                            // The effect point takes the hit object's x and z at the hit's height,
                            // then is pushed 10% past the hit point horizontally. A centre at
                            // (0,y,0) and a hit at (1,2,0) give (1.1,2,0), facing away from the
                            // centre.
                            Vector3 pos = new Vector3(hit.transform.position.x, hit.point.y, hit.transform.position.z);
                            Vector3 dir = pos - hit.point;
                            Quaternion rotation = Quaternion.LookRotation(-dir);
                            Vector3 offset = Vector3.Scale(hit.point - pos, new Vector3(1.1f, 1f, 1.1f));
                            hitEffectPrefab.Spawn(pos + offset, rotation);

                            var characterStats = hit.collider.transform.root.GetComponent<CharacterStats>();
                            // ForceField-tagged colliders still stop the beam and get the effect,
                            // but they take no damage.
                            if (characterStats != null && hit.collider.transform.tag != "ForceField")
                            {
                                    characterStats.TakeDamage(damage, hit.point);
                            }
                    }
            }
            else
            {
                    hitDistance = maxHitDistance;
            }
    }

    private void RenderLightning(float dist)
    {
        lr.SetVertexCount(NumberOfSegments);

        Vector2 randomPoint = Random.insideUnitCircle * Radius;

        for (int i = 1; i < NumberOfSegments-1; i++)
        {
            float x = i * dist / (NumberOfSegments - 1);

            // Equals randomPoint.x*x*(dist-x)/(2*dist), a bow that is zero at both ends; dist 10
            // and randomPoint.x 4 give 5 at x 5. A new randomPoint each frame makes the arc
            // flicker.
            float nx = (-randomPoint.x * x * x / (2 * dist)) + x * randomPoint.x / 2;
            float ny = (-randomPoint.y * x * x / (2 * dist)) + x * randomPoint.y / 2;
           

            lr.SetPosition(i, new Vector3(nx+Random.Range(Randomness,-Randomness), ny+Random.Range(Randomness, -Randomness), x));
        }

        lr.SetPosition(NumberOfSegments-1, new Vector3(0, 0, dist));
    }
}
