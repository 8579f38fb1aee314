/*
 * Starts the Xamarin.Forms app on Android. OnCreate pins the font scale, sets the tab and toolbar
 * layouts, runs base setup, initializes the dialog, current-activity and OneSignal plugins, then
 * initializes Forms and loads App. Permission results from Android are passed to the permissions
 * plugin.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;

using AppMedicamentos.Interface;

using Xamarin.Forms.Platform.Android;
using Com.OneSignal.Abstractions;
using Android.Content.Res;
using Android.Util;
using Android.Gms.Common.Apis;
using Android.Gms.Common;

namespace AppMedicamentos.Droid
{
    /// <summary>
    /// Rotation and screen-size changes are handled by the running activity instead of restarting
    /// it, so OnCreate does not run again on rotation.
    /// </summary>
    [Activity(Label = "Medicamentos", Icon = "@drawable/ic_launcher", Theme = "@style/MainTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : FormsAppCompatActivity
    {
        private void initFontScale()
        {
            Configuration configuration = Resources.Configuration;
            configuration.FontScale = 1f;//0.85 small size, 1 normal size, 1,15 big etc
            DisplayMetrics metrics = new DisplayMetrics();
            WindowManager.DefaultDisplay.GetMetrics(metrics);
            // Scaled density follows the fixed scale, e.g. density 2 times scale 1 gives 2, so sp
            // text sizes ignore the user's font setting.
            metrics.ScaledDensity = configuration.FontScale * metrics.Density;
            BaseContext.Resources.UpdateConfiguration(configuration, metrics);
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Runs first so the fixed scale is in place before the base call builds any layout.
            initFontScale();

            // These layouts must be set before base.OnCreate, which reads them.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(savedInstanceState);

            Xamarin.Forms.Forms.SetFlags("FastRenderers_Experimental");

            // inicializa e adiciona ao DependencyService os nougets
            RegisterNuGets(this, savedInstanceState);

            // inicia as renderizações específicas nas Forms do Android
            Xamarin.Forms.Forms.Init(this, savedInstanceState);

            LoadApplication(new App());
        }

        private void RegisterNuGets(MainActivity mainActivity, Bundle savedInstanceState)
        {
            Acr.UserDialogs.UserDialogs.Init(mainActivity);

            Plugin.CurrentActivity.CrossCurrentActivity.Current.Init(mainActivity, savedInstanceState);

            RegisterOneSignal();
        }

        private void RegisterOneSignal()
        {
            // inicia a implementação do OneSignal
            Com.OneSignal.OneSignal.Current.StartInit("YOUR_ONESIGNAL_APP_ID").EndInit();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // The plugin receives the result first so its pending permission request can finish.
            Plugin.Permissions.PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
