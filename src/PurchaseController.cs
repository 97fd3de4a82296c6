/*
 * Connects the shop to Unity IAP. Each shop item with a product id is registered as a consumable,
 * and the store controller is kept once initialization succeeds. Purchases are started by product
 * id, and each processed purchase is matched back to its shop item so ShopManager can grant it. A
 * store that is not ready, an unavailable product, or a failed purchase each show an alert.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

public class PurchaseController : BaseController, IStoreListener
{
    private IStoreController _storeController;

    /// <summary>
    /// Reads ShopDictionary at call time, so only items loaded by then are registered as products.
    /// </summary>
    public void InitializePurchasing()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (ShopEntity.Param item in DataManager.Instance.ShopDictionary.Values)
        {
            if (!string.IsNullOrEmpty(item.IAPProductId))
            {
                builder.AddProduct(item.IAPProductId, ProductType.Consumable);
            }
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyProductID(string productId)
    {
        // Until OnInitialized has run there is no controller, so every purchase attempt shows the
        // alert instead.
        Product product = _storeController != null ? _storeController.products.WithID(productId) : null;
        if (product != null && product.availableToPurchase)
        {
            Debug.Log("Purchasing product: " + productId);
            _storeController.InitiatePurchase(product);
        }
        else
        {
            MainController.PopupController.PopupAlert.Show("Purchase Fail", "The store is not ready or the product is not available.");
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("Purchasing initialized");
        _storeController = controller;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        string productId = args.purchasedProduct.definition.id;
        // The first shop item with the bought product id is used if several share it.
        ShopEntity.Param shopItem = DataManager.Instance.ShopDictionary.Values.FirstOrDefault(item => item.IAPProductId == productId);
        if (shopItem != null)
        {
            MainController.ShopManager.PurchaseSuccess(shopItem);
        }
        // Complete tells the store the transaction is finished, including when no shop item
        // matched and nothing was granted.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("Purchase failed: " + product.definition.id + " " + failureReason);
        MainController.PopupController.PopupAlert.Show("Purchase Fail", "Your purchase did not go through: " + failureReason);
    }
}
