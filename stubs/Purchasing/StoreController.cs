// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that answers every purchase as not paid
// (the buyer cancelled). Only a test may set answersPaid; the game never does.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class StoreController
    {
        /// <summary>Set by tests only: the store then answers paid.</summary>
        public static bool answersPaid;

        /// <summary>The product ids asked for, in order (read by tests).</summary>
        public static readonly List<string> purchaseRequests = new List<string>();

        /// <summary>Asks the store for one purchase; onComplete gets whether it was paid.</summary>
        public static void InitiatePurchase(string productId, Action<bool> onComplete)
        {
            purchaseRequests.Add(productId);
            Debug.Log("Purchase of " + productId + (answersPaid ? " paid" : " failed: UserCancelled"));
            onComplete?.Invoke(answersPaid);
        }
    }
}
