// Stand-in for the devtodev analytics SDK: it takes each event and keeps it, and sends nothing.
using System.Collections.Generic;

namespace DevToDev
{
    public static class Analytics
    {
        /// <summary>Every event taken, as its name and parameters.</summary>
        public static readonly List<(string name, Dictionary<string, object> parameters)> events = new List<(string, Dictionary<string, object>)>();

        public static void CustomEvent(string eventName, Dictionary<string, object> parameters = null)
        {
            events.Add((eventName, parameters ?? new Dictionary<string, object>()));
        }

        public static void RealPayment(string transactionId, float price, string productId, string currency)
        {
            CustomEvent("real_payment", new Dictionary<string, object>
            {
                ["transaction"] = transactionId, ["price"] = price, ["product"] = productId, ["currency"] = currency
            });
        }
    }
}
