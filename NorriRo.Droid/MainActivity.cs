// The app's only activity: starts Essentials and Forms, registers the device services that the
// view models ask DependencyService for, shows App, and hands permission and picker results on.
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using NorriRo.Droid.Services;
using NorriRo.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace NorriRo.Droid
{
    /// <summary>
    /// ConfigurationChanges lists the changes the activity handles itself, so rotating the device,
    /// resizing or switching dark mode keeps this activity and the Forms app it hosts instead of
    /// recreating them.
    /// </summary>
    [Activity(Label = "NorriRo", Theme = "@style/MainTheme", MainLauncher = true, Exported = true,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode
            | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Essentials is set up first so that Platform.CurrentActivity, which the picker and
            // ContentViewService read, points at this activity.
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Forms.Init(this, savedInstanceState);
            // These registrations come before LoadApplication so the services can already be
            // resolved while App and its pages are being built.
            DependencyService.Register<IAppSettingsHelper, AppSettingsHelper>();
            DependencyService.Register<IMultiMediaPickerService, MultiMediaPickerService>();
            DependencyService.Register<IContentViewService, ContentViewService>();
            DependencyService.Register<IDownloadFileService, DownloadFileService>();
            LoadApplication(new NorriRo.App());
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Essentials gets the result first so that an awaited Permissions.RequestAsync, as in
            // PermissionHelper, can complete.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Only results carrying the picker's request code go to the picker; any other result
            // is left to the base class.
            if (requestCode == MultiMediaPickerService.RequestCode)
                MultiMediaPickerService.OnPicked(resultCode, data);
        }
    }
}
