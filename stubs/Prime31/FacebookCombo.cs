// Stand-in for Prime31's Facebook plugin (SDK not available here): records each call in FacebookCombo.calls.
using System.Collections.Generic;
using System.Globalization;

namespace Prime31
{
    public static class FacebookCombo
    {
        public static readonly List<string> calls = new List<string>();

        public static void init() { calls.Add("init"); }

        public static void logPurchaseEvent(double amount, string currency)
        {
            calls.Add(string.Format(CultureInfo.InvariantCulture, "logPurchaseEvent({0}, {1})", amount, currency));
        }
    }
}
