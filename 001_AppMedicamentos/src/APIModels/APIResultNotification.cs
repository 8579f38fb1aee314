/*
 * Response shape with a single Notifications list of NotificationModel entries from the Security
 * models namespace.
 */
namespace AppMedicamentos.APIModels
{
    using System.Collections.Generic;
    using AppMedicamentos.Models.Security;

    /// <summary>
    /// Notificaciones del paciente
    /// </summary>
    public class APIResultNotification
    {
        public List<NotificationModel> Notifications { get; set; }
    }
}
