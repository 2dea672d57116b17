// Stand-in for the app store's billing, which cannot be had here: every purchase is answered
// unpaid. Only a test's own call may set it to pay.
using System;

namespace Billing
{
    public static class Store
    {
        /// <summary>Set by the tests alone (internal to them); no start, setting or command sets it.</summary>
        internal static bool pays;

        /// <summary>Asks the store to buy a product; the answer comes back through one of the two calls.</summary>
        public static void Purchase(string productId, Action<string> onPaid, Action<string, string> onFailed)
        {
            if (pays) onPaid(productId);
            else onFailed(productId, "unpaid");
        }
    }
}
