// Stand-in for Prime31's Facebook plugin (SDK not available here): the calls do nothing.
namespace Prime31
{
    public static class FacebookCombo
    {
        public static void init() { }

        public static void logPurchaseEvent(double amount, string currency) { }
    }
}
