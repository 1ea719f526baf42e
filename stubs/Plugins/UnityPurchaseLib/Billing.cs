// Stand-in for the store billing behind UnityPurchaseLib: a purchase for money answers unpaid (no receipt) unless a test has called SetPaidForTest.
using System;

namespace UnityPurchaseLib
{
	public static class Billing
	{
		static bool s_paid;

		public static void SetPaidForTest(bool paid) => s_paid = paid;

		public static void Purchase(string productId, Action<bool, string> completion)
		{
			UnityEngine.Debug.Log("billing: " + productId + (s_paid ? " paid" : " unpaid"));
			completion(s_paid, s_paid ? "receipt-" + productId : null);
		}
	}
}
