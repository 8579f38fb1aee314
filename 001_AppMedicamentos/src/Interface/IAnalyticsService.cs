/*
 * Logs analytics events by id, with no parameters, one name/value pair, or a dictionary of
 * parameters.
 */
using System.Collections.Generic;

namespace AppMedicamentos.Interface
{
    public interface IAnalyticsService
    {
        void LogEvent(string eventId);
        void LogEvent(string eventId, string paramName, string value);

        void LogEvent(string eventId, IDictionary<string, string> parameters);
    }
}
