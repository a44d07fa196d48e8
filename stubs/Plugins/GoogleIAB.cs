// Stands in for Prime31's GoogleIAB plug-in (Google Play billing). No store here: nothing is ever bought.
// checkPurchased answers false unless a test marked the product bought with testMarkPurchased.
using System;
using System.Collections.Generic;

public static class GoogleIAB
{
	static readonly HashSet<string> s_purchased = new HashSet<string>();

	public static bool checkPurchased(string productId) { return s_purchased.Contains(productId); }

	public static void purchaseProduct(string productId) { Console.WriteLine("GoogleIAB purchaseProduct " + productId); }

	// for tests only
	public static void testMarkPurchased(string productId) { s_purchased.Add(productId); }
}
