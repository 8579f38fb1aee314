// Stand-in for Plugin.CurrentActivity: on Android it keeps the running activity for the other plug-ins; the stand-ins
// here need none, so Init takes the activity (any type: this project does not reference the Android stand-in) and
// keeps nothing.

namespace Plugin.CurrentActivity
{
    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();
    }

    public interface ICurrentActivity
    {
        void Init(object activity, object bundle);
    }

    internal sealed class CurrentActivityImplementation : ICurrentActivity
    {
        public void Init(object activity, object bundle)
        {
        }
    }
}
