// Stands in for Xamarin.Forms.Device: the phone is an Android one; there is no UI thread, so "main thread" actions run
// at once on the caller's thread; opening a URI is recorded (StandIn.Phone, kind "uri").
using System;
using System.Threading.Tasks;
using Xamarin.Forms.StandIn;

namespace Xamarin.Forms
{
    public static class Device
    {
        public const string Android = "Android";
        public const string iOS = "iOS";

        public static string RuntimePlatform => Android;

        public static void BeginInvokeOnMainThread(Action action) => action();

        public static Task InvokeOnMainThreadAsync(Action action)
        {
            try
            {
                action();
                return Task.CompletedTask;
            }
            catch (Exception ex)
            {
                return Task.FromException(ex);
            }
        }

        public static void OpenUri(Uri uri) => Phone.Record(Phone.Uri, uri.ToString());

        /// <summary>The font size, in points, of a named size on Android.</summary>
        public static double GetNamedSize(NamedSize size, Type targetElementType)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                default: return 14;
            }
        }
    }
}
