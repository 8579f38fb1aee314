// Stand-in for Android.Content.Context and ContextWrapper: an activity's context and the application's base context
// it wraps, which holds the resources (their configuration).
using Android.Content.Res;

namespace Android.Content
{
    public abstract class Context
    {
        public abstract Resources Resources { get; }
    }

    public class ContextWrapper : Context
    {
        private readonly Context baseContext;

        public ContextWrapper(Context baseContext)
        {
            this.baseContext = baseContext;
        }

        public virtual Context BaseContext => baseContext;

        public override Resources Resources => baseContext.Resources;
    }

    /// <summary>The application's own context: its resources.</summary>
    internal sealed class ApplicationContext : Context
    {
        public override Resources Resources { get; } = new Resources();
    }
}

namespace Android.Content.PM
{
    [System.Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public enum Permission
    {
    }
}
