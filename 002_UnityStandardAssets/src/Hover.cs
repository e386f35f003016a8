/*
 * Bobs an object up and down on a sine wave around startY. With an enabled NavMeshAgent it eases
 * the agent's baseOffset; otherwise it eases the transform's height. Without an agent, startY is
 * taken from the object's height one frame after enabling.
 */
using UnityEngine;
using System.Collections;

public class Hover : MonoBehaviour {
    public float startY = 1.2f;
    public float hoverSpeed = 1f;
    public float hoverDiap = 0.5f;
    float currentLerpTime = 0f;
    NavMeshAgent navMeshAgent;

    void OnEnable() {
        currentLerpTime = 0f;
        navMeshAgent = gameObject.GetComponent<NavMeshAgent>();
        if (navMeshAgent == null) {
            StartCoroutine(startHover());
        }
    }

    void Update() {
        currentLerpTime += Time.deltaTime * hoverSpeed;
        // 6.2831855 is one full sine period (2π), so resetting to 0 keeps the phase small without
        // a visible jump.
        if (currentLerpTime > 6.2831855f)
            currentLerpTime = 0f;
        float nextYpos = Mathf.Sin(currentLerpTime)*hoverDiap;
        float setTo = startY + nextYpos;
        if (navMeshAgent != null && navMeshAgent.enabled) {
            navMeshAgent.baseOffset = Mathf.Lerp(navMeshAgent.baseOffset, setTo, Time.deltaTime);
        }
        else {
            Vector3 newPos = new Vector3(transform.position.x, setTo, transform.position.z);
            // Lerping by deltaTime moves only a fraction of the gap each frame, smoothing the bob
            // instead of snapping to it.
            transform.position = Vector3.Lerp(transform.position, newPos, Time.deltaTime);
        }        
    }

    IEnumerator startHover() {
        yield return 0;
        startY = transform.position.y;
    }

}
