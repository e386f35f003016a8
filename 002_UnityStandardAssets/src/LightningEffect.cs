/*
 * Draws a flickering lightning arc of fixed length maxHitDistance along the local z axis while
 * enabled, with no raycast or damage. One frame after enabling, Shoot() redraws a new random arc
 * every frame for maxLifeTime seconds, then collapses it.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(LineRenderer))]
public class LightningEffect : MonoBehaviour
{
    // Effect parameters
        public float maxLifeTime = 0.3f;

        public float maxHitDistance = 2;
        public int NumberOfSegments = 9;
        public float Randomness = 0.01f;
        public float Radius = 10;

        public Color StartColor = Color.white;
        public Color EndColor = Color.white;

    // Local variables
    private LineRenderer lr;
    
    private float hitDistance;
    private Vector3 endPoint;
    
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
                    RenderLightning(maxHitDistance);
                    yield return 0;
            }

            // With dist 0 every drawn vertex lands at the origin plus at most Randomness jitter,
            // so the line shrinks away while the object stays enabled.
            RenderLightning(0);
    }

    IEnumerator wait()
    {
            yield return 0;
            StartCoroutine(Shoot());
    }

   

    private void RenderLightning(float dist)
    {
        lr.SetVertexCount(NumberOfSegments);

        Vector2 randomPoint = Random.insideUnitCircle * Radius;

        // Only inner vertices 1 to segments-2 get the arc; the last sits at (0,0,dist), and vertex
        // 0 is not written here.
        for (int i = 1; i < NumberOfSegments-1; i++)
        {
            float x = i * dist / (NumberOfSegments - 1);

            // Equals randomPoint.y*x*(dist-x)/(2*dist): zero at both ends, peaking at mid-length;
            // dist 2 and randomPoint.y 4 give 2 at x 1. x/dist is taken as i/(segments-1), so a
            // zero dist draws a point instead of dividing by zero.
            float nx = (-randomPoint.x * x * i / (2f * (NumberOfSegments - 1))) + x * randomPoint.x / 2;
            float ny = (-randomPoint.y * x * i / (2f * (NumberOfSegments - 1))) + x * randomPoint.y / 2;
           

            // Random.Range(Randomness, -Randomness) adds independent jitter of up to Randomness
            // either way to x and y of every inner vertex.
            lr.SetPosition(i, new Vector3(nx+Random.Range(Randomness,-Randomness), ny+Random.Range(Randomness, -Randomness), x));
        }

        lr.SetPosition(NumberOfSegments-1, new Vector3(0, 0, dist));
    }
}
