// Opens this app's page of the device settings, where the user can grant refused permissions.
using Android.Content;
using Android.Provider;
using NorriRo.Interfaces;

namespace NorriRo.Droid.Services
{
    public class AppSettingsHelper : IAppSettingsHelper
    {
        public void OpenAppSettings()
        {
            var context = Android.App.Application.Context;
            var intent = new Intent(Settings.ActionApplicationDetailsSettings,
                Android.Net.Uri.FromParts("package", context.PackageName, null));
            intent.AddFlags(ActivityFlags.NewTask);
            context.StartActivity(intent);
        }
    }
}
