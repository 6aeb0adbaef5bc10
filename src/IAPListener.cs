/*
 * Forwards purchase events from MoVendAndroidManager to other components on the same GameObject
 * through SendMessage. A completed purchase becomes OnProductPurchased with the product id, a
 * failure becomes ShowError, and a cancellation becomes HideUnlockWorld.
 */
using UnityEngine;

public class IAPListener : MonoBehaviour {
    void OnEnable() {
        // Subscribing here and removing the same handlers in OnDisable stops the static events
        // from calling into a disabled or destroyed component.
        MoVendAndroidManager.productPurchasedEvent += productPurchasedEvent;
        MoVendAndroidManager.productPurchaseFailedEvent += productPurchaseFailedEvent;
        MoVendAndroidManager.productPurchaseCancelledEvent += productPurchaseCancelledEvent;
    }

    void OnDisable() {
        MoVendAndroidManager.productPurchasedEvent -= productPurchasedEvent;
        MoVendAndroidManager.productPurchaseFailedEvent -= productPurchaseFailedEvent;
        MoVendAndroidManager.productPurchaseCancelledEvent -= productPurchaseCancelledEvent;
    }

    void productPurchasedEvent(string productId, string purchaseType, string transactionId) {
        Debug.Log("productPurchasedEvent - productId: " + productId + ", purchaseType: " + purchaseType + ", transactionId: " + transactionId);
        // SendMessage uses the default RequireReceiver option, so Unity logs an error if no
        // component on this object handles the message.
        SendMessage("OnProductPurchased", productId);
    }

    void productPurchaseFailedEvent(string productId, string purchaseType) {
        Debug.Log("productPurchaseFailedEvent: - productId: " + productId + ", purchaseType: " + purchaseType);
        SendMessage("ShowError", "Unable to purchase key");
    }

    void productPurchaseCancelledEvent(string productId, string purchaseType) {
        Debug.Log("productPurchaseCancelledEvent: - productId: " + productId + ", purchaseType: " + purchaseType);
        SendMessage("HideUnlockWorld");
    }
}
