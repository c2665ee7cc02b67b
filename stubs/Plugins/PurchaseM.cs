// Stand-in for the store plug-in's CompleteProject.PurchaseM: purchases are recorded and answered unpaid, for FuguKit's headless run.
using System.Collections.Generic;
using UnityEngine;

namespace CompleteProject
{
	public class PurchaseM
	{
		static PurchaseM inst;
		public static PurchaseM Instance { get { if (inst == null) inst = new PurchaseM(); return inst; } }
		public static void Clear() { inst = null; }

		public readonly List<string> Requests = new List<string>();   // product ids asked for

		public string getItemID(int n) { return "item" + n; }

		public string getPrice(int i) { return ""; }

		public void BuyProductID(string productId)
		{
			Requests.Add(productId);
			Debug.Log("[Store] " + productId + ": not paid");
		}

		// For a test's own call only: the store's purchase callback for item n.
		public static void CompleteForTest(int n)
		{
			GameObject.FindWithTag("Manager").SendMessage("getRealMoneyItem", n);
		}
	}
}
