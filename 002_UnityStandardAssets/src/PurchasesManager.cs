/*
 * Asks the store to buy a product. When the answer is paid, it marks each sphere in the stats file
 * whose Product matches as unlocked, using PlayerPrefs key PlayerModelUnlocked_ plus its CSIndex.
 * An unpaid answer only logs.
 */
using UnityEngine;

namespace CompleteProject
{
    /// <summary>
    /// Buys store products; a paid product unlocks the sphere that sells it.
    /// </summary>
    public class PurchasesManager : MonoBehaviour
    {
        public void BuyProduct(string productId)
        {
            AppStore.Purchase(productId, (bool paid) =>
            {
                if (!paid)
                {
                    Debug.Log("Purchase of " + productId + " was not paid");
                    return;
                }
                // The stats are loaded again inside the callback. Two spheres that sell one
                // product are both unlocked, and a product that no sphere sells changes nothing.
                foreach (CyberSphereStats sphere in CybersphereStatsContainer.Load(ScrollSnap.StatsPath).CyberSphereStatsList)
                {
                    if (sphere.Product == productId)
                    {
                        PlayerPrefs.SetInt("PlayerModelUnlocked_" + sphere.CSIndex, 1);
                        PlayerPrefs.Save();
                    }
                }
            });
        }
    }
}
