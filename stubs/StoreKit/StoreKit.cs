// Stand-in for the StoreKit app-store plug-in (billing). It answers unpaid: a purchase fails unless
// a test's own call has set paid. Product data is made up from the requested id.
using System.Collections.Generic;

public class StoreKitProduct
{
	public string productIdentifier;
	public string title;
	public string description;
	public string price;
	public string currencySymbol;
}

public static class StoreKitManager
{
	public delegate void ProductListHandler(List<StoreKitProduct> products);
	public delegate void ErrorHandler(string error);
	public delegate void PurchaseSuccessHandler(string productIdentifier, string receipt, int quantity);

	public static event ProductListHandler productListReceived;
	public static event ErrorHandler productListRequestFailed;
	public static event PurchaseSuccessHandler purchaseSuccessful;
	public static event ErrorHandler purchaseFailed;
	public static event ErrorHandler purchaseCancelled;

	internal static void ListReceived(List<StoreKitProduct> products) { if (productListReceived != null) productListReceived(products); }
	internal static void Succeeded(string id, string receipt, int quantity) { if (purchaseSuccessful != null) purchaseSuccessful(id, receipt, quantity); }
	internal static void Failed(string error) { if (purchaseFailed != null) purchaseFailed(error); }
}

public static class StoreKitBinding
{
	/// <summary>Only a test sets this; the stand-in otherwise answers every purchase as unpaid.</summary>
	public static bool paid;

	public static void requestProductData(string productIdentifier)
	{
		StoreKitProduct product = new StoreKitProduct { productIdentifier = productIdentifier, title = productIdentifier, description = productIdentifier.Replace('_', ' '), price = "0.99", currencySymbol = "$" };
		StoreKitManager.ListReceived(new List<StoreKitProduct> { product });
	}

	public static void purchaseProduct(string productIdentifier, int quantity)
	{
		if (paid) StoreKitManager.Succeeded(productIdentifier, "receipt:" + productIdentifier, quantity);
		else StoreKitManager.Failed("payment not made");
	}
}
