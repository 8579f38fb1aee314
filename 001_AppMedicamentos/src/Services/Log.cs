/*
 * Builds log entries and posts them to the log service through ApiService, using the base URL and
 * controller taken from UrlMedicamentos. The error, warning and info methods put a severity label
 * in front of the text. Order-creation failures are sent as their own model. All of them go
 * through the one private Send, which reports only whether the service accepted the post.
 */
namespace AppMedicamentos.Services
{
    using System;
    using System.Threading.Tasks;
    using AppMedicamentos.Interface;
    using AppMedicamentos.Models.Log;
    using AppMedicamentos.Soporte.Framework.Constants;
    using AppMedicamentos.Soporte.Framework.Enumerators;

    /// <summary>
    /// Envía los registros (log) de la aplicación al servicio de log
    /// </summary>
    public class Log : ILog
    {
        #region Attributes

        private readonly ApiService apiService;
        private readonly UrlMedicamentos _urls;

        #endregion

        #region Constructors

        /// <summary>
        /// The parameterless and one-argument constructors chain down to the three-argument one,
        /// creating a new ApiService or UrlMedicamentos for whatever is not supplied.
        /// </summary>
        public Log() : this(new ApiService())
        {
        }

        public Log(ApiService apiService) : this(apiService, new UrlMedicamentos())
        {
        }

        public Log(ApiService apiService, UrlMedicamentos urls)
        {
            this.apiService = apiService;
            this._urls = urls;
        }

        #endregion

        #region Methods

        /// <summary>
        /// When an exception is given, its string form goes on a new line after the message, so one
        /// log entry carries both; the returned bool is the service's IsSuccess.
        /// </summary>
        public Task<bool> TraceLogError(string message, Exception exception = null)
        {
            return Send(new LogModel
            {
                Messages = Format(EnumSeverity.ERROR, exception == null ? message : message + Environment.NewLine + exception)
            });
        }

        /// <summary>
        /// Send's Task&lt;bool&gt; is returned as a plain Task, so callers of the warning and info
        /// methods cannot see whether the post succeeded.
        /// </summary>
        public Task TraceLogWarn(string message)
        {
            return Send(new LogModel { Messages = Format(EnumSeverity.WARN, message) });
        }

        public Task TraceLogInfo(string message)
        {
            return Send(new LogModel { Messages = Format(EnumSeverity.INFO, message) });
        }

        /// <summary>
        /// Registra la falla al crear un pedido (servicio, parámetros, archivos y fórmulas enviados)
        /// </summary>
        public Task TraceLogOrderCreate(LogOrderCreateModel logOrderCreateModel)
        {
            // The order model is passed to Send as is, so LogOrderCreateModel must be a LogModel;
            // it gets no severity prefix.
            return Send(logOrderCreateModel);
        }

        /// <summary>
        /// Produces "label: text", for example severity "ERROR" and message "x" give "ERROR: x".
        /// </summary>
        private static string Format(string severity, string message)
        {
            return string.Format("{0}: {1}", severity, message);
        }

        /// <summary>
        /// Envía el registro; devuelve si el servicio de log lo recibió
        /// </summary>
        private async Task<bool> Send(LogModel log)
        {
            var response = await apiService.PostLog<LogModel>(_urls.URL_BASE_LOG, _urls.CONTROLLER_LOG, log);
            return response.IsSuccess;
        }

        #endregion
    }
}
