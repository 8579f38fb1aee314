// Stand-in for Android.Views.Display, IWindowManager and Android.Util.DisplayMetrics: the phone's screen and the
// metrics it reports (an xhdpi screen, 320 dpi, with the normal font size).
using Android.Util;

namespace Android.Views
{
    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    public class Display
    {
        public virtual void GetMetrics(DisplayMetrics outMetrics)
        {
            outMetrics.Density = 2;
            outMetrics.ScaledDensity = 2;
        }
    }

    internal sealed class WindowManager : IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }
}

namespace Android.Util
{
    public class DisplayMetrics
    {
        public float Density { get; set; }

        public float ScaledDensity { get; set; }
    }
}
