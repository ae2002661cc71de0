// Stand-in for the platform store (Google Play / App Store in-app billing) that the game's IapManager buys through: there is no store here, so no price is known, nothing is owned and every purchase is answered unpaid (cancelled). Only test code can make it answer paid.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("GameTests")]

namespace Billing
{
	public static class Store
	{
		private static readonly HashSet<string> owned = new HashSet<string>();
		private static int transaction_no = 0;

		/// <summary>
		/// Set only by test code: purchases are then answered paid.
		/// </summary>
		internal static bool AnswerPaid = false;

		/// <summary>
		/// The store's localized price; empty, since there is no store.
		/// </summary>
		public static string GetPrice(string productId)
		{
			return string.Empty;
		}

		/// <summary>
		/// Whether the store's receipts hold this non-consumable product.
		/// </summary>
		public static bool IsOwned(string productId)
		{
			return !string.IsNullOrEmpty(productId) && owned.Contains(productId);
		}

		/// <summary>
		/// Asks for a purchase and answers through onDone(productId, paid, transactionId). A paid
		/// non-consumable is owned from then on.
		/// </summary>
		public static void Purchase(string productId, bool consumable, Action<string, bool, string> onDone)
		{
			bool paid = AnswerPaid && !string.IsNullOrEmpty(productId);
			string transaction = string.Empty;
			if (paid)
			{
				transaction = "T" + (++transaction_no).ToString();
				if (!consumable)
				{
					owned.Add(productId);
				}
			}

			if (onDone != null)
			{
				onDone(productId, paid, transaction);
			}
		}

		/// <summary>
		/// Test code: forget everything owned and answer unpaid again.
		/// </summary>
		internal static void Reset()
		{
			owned.Clear();
			AnswerPaid = false;
			transaction_no = 0;
		}
	}
}
