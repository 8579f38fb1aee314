/*
 * Async logging at three levels plus order-creation records. Only TraceLogError returns a bool,
 * and its exception argument is optional.
 */
using AppMedicamentos.Models.Log;
using System;
using System.Threading.Tasks;

namespace AppMedicamentos.Interface
{
    public interface ILog
    {
        Task<bool> TraceLogError(string message, Exception exception = null);
        Task TraceLogWarn(string message);
        Task TraceLogInfo(string message);

        Task TraceLogOrderCreate(LogOrderCreateModel logOrderCreateModel);

    }
}
