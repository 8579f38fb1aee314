// Stand-in for Android.Content.Res.Resources and Configuration: the configuration (font scale) the app reads and
// updates.
using Android.Util;

namespace Android.Content.Res
{
    public class Configuration
    {
        /// <summary>The user's font size setting (1 = normal).</summary>
        public float FontScale { get; set; } = 1;
    }

    public class Resources
    {
        private Configuration configuration = new Configuration();

        public virtual Configuration Configuration => configuration;

        public virtual void UpdateConfiguration(Configuration config, DisplayMetrics metrics)
        {
            configuration = config;
        }
    }
}
