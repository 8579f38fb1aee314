// Stand-in for the pharmacy's backend: the order-status notify service and the patient's notifications list.
using System.Globalization;

namespace AppMedicamentos.Server;

public static class NotificationEndpoints
{
    public static void Map(RouteGroupBuilder secured)
    {
        // Form idOrder, phone, status, channel, usrIdentificationType, usrIdentification, identificationType,
        // identification[, deliveryDate, timezone] -> a notification for the patient; answer as the app's ResultUrlEncodedModel
        secured.MapPost("/api/notify/status", async (HttpRequest request, Store store) =>
        {
            if (!request.HasFormContentType)
                return Results.BadRequest();
            var form = await request.ReadFormAsync();
            string orderId = form["idOrder"], status = form["status"], type = form["identificationType"], identification = form["identification"];
            lock (store)
            {
                var order = store.FindOrder(orderId);
                if (order == null || string.IsNullOrEmpty(type) || string.IsNullOrEmpty(identification))
                    return Results.Ok(Answer("404", $"No existe el pedido {orderId} o falta el paciente", orderId, type, identification, null));
                var notification = new PatientNotification
                {
                    Id = (store.Notifications.Select(n => int.TryParse(n.Id, out var id) ? id : 0).DefaultIfEmpty(0).Max() + 1).ToString(),
                    PatientIdentification = identification,
                    PatientIdentificationType = type,
                    SendDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                    Message = MessageFor(order, status, form["deliveryDate"], form["timezone"]),
                    OrderId = orderId,
                    Status = status,
                    Phone = form["phone"]
                };
                store.Notifications.Add(notification);
                return Results.Ok(Answer("100", "Notificación enviada", orderId, type, identification, notification.Message));
            }
        });

        // The patient's notifications, newest first
        secured.MapGet("/api/notifications", (HttpRequest request, Store store) =>
        {
            string type = request.Query["typeIdentification"], identification = request.Query["identification"];
            lock (store)
                return Results.Ok(new
                {
                    Notifications = store.Notifications
                        .Where(n => n.PatientIdentificationType == type && n.PatientIdentification == identification)
                        .OrderByDescending(n => n.SendDate).ThenByDescending(n => int.TryParse(n.Id, out var id) ? id : 0).ToList()
                });
        });
    }

    static string MessageFor(Order order, string status, string deliveryDate, string timeZone)
    {
        var date = DateTime.TryParseExact(deliveryDate ?? order.DeliveryDate, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)
            ? d.ToString("dd/MM/yyyy") : deliveryDate ?? order.DeliveryDate;
        timeZone = string.IsNullOrEmpty(timeZone) ? order.TimeZone : timeZone;
        return status switch
        {
            "POR_TRATAR" when order.Pharmacy != null => $"Recibimos tu pedido #{order.Id}. Podrás recogerlo en {order.Pharmacy} el {date} en la franja {timeZone}",
            "POR_TRATAR" => $"Recibimos tu pedido #{order.Id}. Lo entregaremos el {date} en la franja {timeZone}",
            "CANCELADO_USUARIO" => $"Tu pedido #{order.Id} fue cancelado.",
            _ => $"Tu pedido #{order.Id} cambió de estado: {status}."
        };
    }

    static object Answer(string code, string description, string orderId, string type, string identification, string message) => new
    {
        headers = new { },
        body = new { codigo = code, descripcion = description, idOrder = orderId, identificationType = type, identification, message },
        statusCodeValue = 200,
        statusCode = "OK"
    };
}
