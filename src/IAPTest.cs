using Billing;
using UnityEngine;

/// <summary>
/// Buys gem packs through the store's billing; a paid purchase hands its gems to the shop.
/// </summary>
public class IAPTest : MonoBehaviour
{
    public static IAPTest Ins;

    private void Awake()
    {
        Ins = this;
    }

    public void PurchaseButtonClick(string productId)
    {
        Store.Purchase(productId, OnPurchased, OnPurchaseFailed);
    }

    /// <summary>
    /// The gem count is the number in the product id's last part, as in "...300gem".
    /// </summary>
    private void OnPurchased(string productId)
    {
        string last = productId.Substring(productId.LastIndexOf('.') + 1);
        PanelShop.Ins.CompletePurchaser(int.Parse(last.Replace("gem", "")));
    }

    private void OnPurchaseFailed(string productId, string reason)
    {
        Debug.Log("Purchase of " + productId + " failed: " + reason);
    }
}
