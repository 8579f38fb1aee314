// Stand-in for Xamarin.Forms.Platform.Android: FormsAppCompatActivity, the activity that hosts a Xamarin.Forms
// application (it shows the application's page and starts it), and Xamarin.Forms.Forms, its set-up.
using Android.Content;
using Android.OS;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        /// <summary>Layout ids of the tab bar and the toolbar (nothing is drawn here).</summary>
        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        /// <summary>Makes the application the running one (its MainPage is then the page seen) and starts it.</summary>
        protected void LoadApplication(Application application)
        {
            Application.Navigate(() => Application.Current = application);
            application.SendStart();
        }
    }
}

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void SetFlags(params string[] flags)
        {
        }

        public static void Init(Context activity, Bundle bundle)
        {
        }
    }
}
