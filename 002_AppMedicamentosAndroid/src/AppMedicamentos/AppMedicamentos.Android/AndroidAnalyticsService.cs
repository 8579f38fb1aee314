// Sustituto de la analítica (tipo Firebase) del teléfono: cada evento queda en el registro del dispositivo.
using System.Collections.Generic;
using System.Linq;

using AppMedicamentos.Droid;
using AppMedicamentos.Interface;

using Xamarin.Forms.StandIn;

[assembly: Xamarin.Forms.Dependency(typeof(AndroidAnalyticsService))]
namespace AppMedicamentos.Droid
{
    /// <summary>
    /// The assembly-level Dependency attribute registers this class with Xamarin.Forms
    /// DependencyService, so shared code that asks for IAnalyticsService gets this Android
    /// implementation.
    /// </summary>
    public class AndroidAnalyticsService : IAnalyticsService
    {
        public void LogEvent(string eventId)
        {
            Phone.Record(Phone.Log, eventId);
        }

        /// <summary>
        /// Wraps the single pair in a dictionary so it takes the same formatting path as the
        /// multi-parameter overload.
        /// </summary>
        public void LogEvent(string eventId, string paramName, string value)
        {
            LogEvent(eventId, new Dictionary<string, string> { { paramName, value } });
        }

        public void LogEvent(string eventId, IDictionary<string, string> parameters)
        {
            // Pairs are joined as key=value separated by ", ", so {screen=home, id=7} becomes
            // "screen=home, id=7"; a null dictionary makes Select throw.
            Phone.Record(Phone.Log, eventId, string.Join(", ", parameters.Select(p => $"{p.Key}={p.Value}")));
        }
    }
}
