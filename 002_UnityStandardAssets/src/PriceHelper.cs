using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Price label of the purchase button: shows the store price of the product, if the store has one.
/// </summary>
public class PriceHelper : MonoBehaviour
{
    public string productId;

    public void SetProductId(string productId)
    {
        this.productId = productId;
        string price = AppStore.GetPrice(productId);
        if (price != null)
            GetComponent<Text>().text = price;
    }
}
