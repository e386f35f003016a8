/*
 * Keeps a horizontal ScrollRect aligned to one sphere from the stats list. Once the scroll has
 * slowed, it eases the position toward the nearest sphere's slot. On reaching a slot it has not
 * yet reported, it raises PlayerModelSnapEvent with that sphere's index, product and price.
 * OnEnable clears the last report, so showing the list again reports again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The sphere list: at rest it snaps to the nearest sphere and reports it once per new index.
/// </summary>
public class ScrollSnap : MonoBehaviour
{
    public const string StatsPath = "CyberSpheresStats";

    public delegate void PlayerModelSnapAction(int modelNum, string productId, int modelPrice);

    public static event PlayerModelSnapAction PlayerModelSnapEvent;

    private ScrollRect scrollRect;
    private List<CyberSphereStats> spheres;
    private int snapped = -1;

    void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
        spheres = CybersphereStatsContainer.Load(StatsPath).CyberSphereStatsList;
    }

    void OnEnable()
    {
        snapped = -1;
    }

    void Update()
    {
        if (scrollRect.velocity.magnitude > 10f)
            return;

        // With 3 spheres, a position of 0.7 gives index round(1.4) = 1 and target 1/2 = 0.5.
        int index = Mathf.RoundToInt(scrollRect.horizontalNormalizedPosition * (spheres.Count - 1));
        float target = (float)index / (spheres.Count - 1);
        scrollRect.horizontalNormalizedPosition = Mathf.MoveTowards(scrollRect.horizontalNormalizedPosition, target, 2f * Time.deltaTime);

        // The exact comparison works because MoveTowards returns the target itself once the step
        // of 2 per second reaches it.
        if (scrollRect.horizontalNormalizedPosition == target && index != snapped)
        {
            snapped = index;
            if (PlayerModelSnapEvent != null)
                PlayerModelSnapEvent(index, spheres[index].Product, spheres[index].Price);
        }
    }
}
