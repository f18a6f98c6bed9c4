/*
 * Holds compile-time strings for notifications, the proxy service and App Center. Const values are
 * copied into every assembly that reads them, so a change needs those assemblies rebuilt.
 */
namespace NorriRo.Models
{
    public class Constants
    {
        /// <summary>
        /// Keys for DrameVan and AppCenter
        /// </summary>
        public const string ListenConnectionString = "Endpoint=sb://notifications.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<SHARED_ACCESS_KEY>";
        public const string NotificationHubName = "mobile-nhub-prod";
        public const string DrameVanUrl = "https://proxy.example/Proxy.asmx";
        public const string AppCenterKey = "android=<APPCENTER_ANDROID_SECRET>;ios=<APPCENTER_IOS_SECRET>;";
        public const string DrameVanKey = "<PROXY_KEY>";
    }
}
