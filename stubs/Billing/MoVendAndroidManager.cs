// Stand-in for the MoVend Android billing plug-in: it answers unpaid. Only a caller of the methods
// below (what the plug-in's native side would call) raises the events.
using System;

public static class MoVendAndroidManager
{
	public static event Action<string, string, string> productPurchasedEvent;
	public static event Action<string, string> productPurchaseFailedEvent;
	public static event Action<string, string> productPurchaseCancelledEvent;

	public static void productPurchased(string productId, string purchaseType, string transactionId)
	{
		if (productPurchasedEvent != null) productPurchasedEvent(productId, purchaseType, transactionId);
	}

	public static void productPurchaseFailed(string productId, string purchaseType)
	{
		if (productPurchaseFailedEvent != null) productPurchaseFailedEvent(productId, purchaseType);
	}

	public static void productPurchaseCancelled(string productId, string purchaseType)
	{
		if (productPurchaseCancelledEvent != null) productPurchaseCancelledEvent(productId, purchaseType);
	}
}
