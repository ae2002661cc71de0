// Stand-in for Firebase Analytics (no Firebase here): every call is accepted and nothing is sent.
namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string EventLogin = "login";
        public const string EventEarnVirtualCurrency = "earn_virtual_currency";
        public const string EventSpendVirtualCurrency = "spend_virtual_currency";
        public const string EventEcommercePurchase = "ecommerce_purchase";
        public const string ParameterLevel = "level";
        public const string ParameterValue = "value";
        public const string ParameterVirtualCurrencyName = "virtual_currency_name";
        public const string ParameterCurrency = "currency";
        public const string ParameterTransactionId = "transaction_id";

        public static void LogEvent(string name)
        {
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
        }

        public static void LogEvent(string name, string parameterName, long parameterValue)
        {
        }

        public static void LogEvent(string name, string parameterName, double parameterValue)
        {
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
        }

        public static void SetUserProperty(string name, string property)
        {
        }

        public static void SetCurrentScreen(string screenName, string screenClass)
        {
        }
    }

    /// <summary>
    /// Parameter keeps neither its name nor its value, unlike Firebase's, which carries both to the
    /// logged event.
    /// </summary>
    public class Parameter
    {
        public Parameter(string name, string value)
        {
        }

        public Parameter(string name, long value)
        {
        }

        public Parameter(string name, double value)
        {
        }
    }
}
