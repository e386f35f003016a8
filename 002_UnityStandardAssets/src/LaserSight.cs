/*
 * Each frame moves the line's end point along forward to one unit past the raycast hit, capped at
 * maxLength, or to maxLength when nothing is hit.
 */
using UnityEngine;

public class LaserSight : MonoBehaviour {
    LineRenderer lr;
    public float maxLength;
    RaycastHit hit;

    void Start() {
        lr = GetComponent<LineRenderer>();
    }

    void Update() {
        if (Physics.Raycast(transform.position, transform.forward, out hit)) {
            if (hit.collider) {
                // Example: a hit at 4 with maxLength 10 places the end at 5; a hit at 9.5 is
                // capped at 10.
                if (hit.distance + 1f < maxLength) {
                    lr.SetPosition(1, new Vector3(0f, 0f, hit.distance + 1f));
                }
                else {
                    lr.SetPosition(1, new Vector3(0f, 0f, maxLength));
                }
            }
        }
        else {
            lr.SetPosition(1, new Vector3(0f, 0f, maxLength));
        }
    }
}
