// Stand-in for Fabric Answers analytics (no Fabric here): every call is accepted and nothing is sent.
using System.Collections.Generic;

namespace Fabric.Answers
{
    public static class Answers
    {
        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null)
        {
        }

        public static void LogPurchase(decimal? price, string currency, bool? success, string itemName, string itemType, string itemId, Dictionary<string, object> customAttributes)
        {
        }
    }
}
