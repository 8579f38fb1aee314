// Stand-in for Android.App.Activity and Android.App.ActivityAttribute: the activity MainActivity derives from, with
// the lifecycle Android drives (PerformCreate runs OnCreate), its window manager and its resources.
using System;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

[assembly: InternalsVisibleTo("AndroidHost")]

namespace Android.App
{
    public class Activity : ContextWrapper
    {
        public Activity()
            : base(new ApplicationContext())
        {
        }

        public virtual IWindowManager WindowManager { get; } = new WindowManager();

        /// <summary>What Android does to create the activity: runs its OnCreate.</summary>
        internal void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public string Icon { get; set; }

        public string Theme { get; set; }

        public bool MainLauncher { get; set; }

        public ConfigChanges ConfigurationChanges { get; set; }
    }
}
