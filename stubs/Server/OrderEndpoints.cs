// Stand-in for the pharmacy's backend: orders (create with files or electronic formulas, grouped by status, detail,
// cancel and rate, their files).
using System.Globalization;
using System.Text.Json.Nodes;
using static AppMedicamentos.Server.ServerApp;

namespace AppMedicamentos.Server;

public static class OrderEndpoints
{
    // Body of a change of status, with the names of the app's ChangeOrderStatusModel
    public class ChangeStatusRequest
    {
        public string Action { get; set; }
        public string Code { get; set; }
        public string Qualification { get; set; }
        public string CommentQualification { get; set; }
        public string userUpdate { get; set; }
    }

    // Body of an order with electronic formulas, with the names of the app's OrderDetailModel
    public class FormulaOrderRequest
    {
        public string IdCity { get; set; }
        public int IdEps { get; set; }
        public int IdAddress { get; set; }
        public string Identification { get; set; }
        public string IdentificationType { get; set; }
        public string DeliveryDateString { get; set; }
        public string idPharmacy { get; set; }
        public string Comments { get; set; }
        public int IdFranja { get; set; }
        public string UsrCreation { get; set; }
        public string Channel { get; set; }
        public JsonArray Formulas { get; set; }
    }

    public static void Map(WebApplication app, RouteGroupBuilder secured)
    {
        #region Creación

        // multipart: idPharmacy (pick-up only), idCity, idEps, idAddress, identificationType, identification, comments,
        // idFranja, usrCreacion, deliveryDate, channel and one "files" part per file -> "id" = the new order's number
        secured.MapPost("/api/orders/order", async (HttpRequest request, Store store) =>
        {
            if (!request.HasFormContentType)
                return Results.BadRequest();
            var form = await request.ReadFormAsync();
            var files = new List<OrderFile>();
            foreach (var file in form.Files.GetFiles("files"))
            {
                using var content = new MemoryStream();
                await file.CopyToAsync(content);
                var name = Path.GetFileName(file.FileName);
                files.Add(new OrderFile { Name = name, ContentType = ContentTypeOf(name), Content = content.ToArray() });
            }
            var order = new Order
            {
                IdPharmacy = NullIfEmpty(form["idPharmacy"]), IdCity = form["idCity"], IdEps = form["idEps"], IdAddress = form["idAddress"],
                IdentificationType = form["identificationType"], Identification = form["identification"], Comments = form["comments"],
                IdFranja = form["idFranja"], UsrCreation = form["usrCreacion"], DeliveryDate = form["deliveryDate"], Channel = form["channel"],
                Files = files
            };
            if (files.Count == 0)
                return Results.Ok(Resultado("400", "El pedido debe traer al menos un archivo de la fórmula"));
            return Create(order, store);
        });

        // JSON OrderDetailModel with Formulas -> "id" = the new order's number
        secured.MapPost("/api/orders/formula", (FormulaOrderRequest body, Store store) =>
        {
            if (body.Formulas == null || body.Formulas.Count == 0)
                return Results.Ok(Resultado("400", "El pedido debe traer al menos una fórmula electrónica"));
            return Create(new Order
            {
                IdPharmacy = NullIfEmpty(body.idPharmacy), IdCity = body.IdCity, IdEps = body.IdEps.ToString(), IdAddress = body.IdAddress.ToString(),
                IdentificationType = body.IdentificationType, Identification = body.Identification, Comments = body.Comments,
                IdFranja = body.IdFranja.ToString(), UsrCreation = body.UsrCreation, DeliveryDate = body.DeliveryDateString, Channel = body.Channel,
                Formulas = body.Formulas
            }, store);
        });

        #endregion

        #region Consulta

        // The patient's orders (and those the user made for others), in three groups, newest first
        secured.MapGet("/api/orders/grouped", (HttpRequest request, Store store) =>
        {
            string type = request.Query["typeIdentification"], identification = request.Query["identification"];
            lock (store)
            {
                var orders = store.Orders
                    .Where(o => (o.IdentificationType == type && o.Identification == identification) || o.UsrCreation == identification + "_" + type)
                    .OrderByDescending(o => o.CreationDate).ThenByDescending(o => o.Id).ToList();
                var groups = new[] { OrderStatus.InProcessGroup, OrderStatus.Delivered, OrderStatus.Cancelled }.Select(g => new
                {
                    group = g,
                    orders = orders.Where(o => GroupOf(o) == g).Select(Summary)
                });
                return Results.Ok(new { Groups = groups.ToList() });
            }
        });

        // A list with the order's detail (empty when there is no such order)
        secured.MapGet("/api/orders/detail", (HttpRequest request, Store store) =>
        {
            lock (store)
            {
                var order = store.FindOrder(request.Query["orderId"]);
                return Results.Ok(order == null ? new object[0] : new[] { Detail(order, store, request) });
            }
        });

        // The patient's orders in one list, newest first (the home page looks there for a delivered one not yet rated)
        secured.MapGet("/api/orders/patient", (HttpRequest request, Store store) =>
        {
            string type = request.Query["typeIdentification"], identification = request.Query["identification"];
            lock (store)
                return Results.Ok(store.Orders.Where(o => o.IdentificationType == type && o.Identification == identification)
                    .OrderByDescending(o => o.CreationDate).ThenByDescending(o => o.Id)
                    .Select(Summary).ToList());
        });

        #endregion

        #region Cambio de estado

        // "cancelar" (only while it is to be processed) or "calificar" (once delivered, once): code 100 = done
        secured.MapPut("/api/orders/status", (ChangeStatusRequest body, Store store) =>
        {
            lock (store)
            {
                var order = store.FindOrder(body.Code);
                if (order == null)
                    return Results.Ok(Resultado("404", $"No existe el pedido {body.Code}", body.Code));
                switch (body.Action)
                {
                    case "cancelar":
                        if (!CanCancel(order))
                            return Results.Ok(Resultado("409", $"El pedido {order.Id} está {order.Status.ToLower()} y ya no se puede cancelar", body.Code));
                        order.Status = OrderStatus.Cancelled;
                        order.CommentsOrder = "Cancelado por el usuario";
                        break;
                    case "calificar":
                        if (order.Status != OrderStatus.Delivered || order.Qualification != null)
                            return Results.Ok(Resultado("409", $"El pedido {order.Id} no se puede calificar", body.Code));
                        order.Qualification = body.Qualification;
                        order.CommentQualification = body.CommentQualification;
                        break;
                    default:
                        return Results.Ok(Resultado("400", $"Acción no válida: {body.Action}", body.Code));
                }
                order.UserUpdate = body.userUpdate;
                order.UpdateDate = DateTime.Now;
                return Results.Ok(Resultado("100", "Pedido actualizado", body.Code));
            }
        });

        #endregion

        // The files of an order (no token: the app downloads them or opens them in the browser)
        app.MapGet("/api/orders/files/{orderId}/{name}", (string orderId, string name, Store store) =>
        {
            lock (store)
            {
                var file = store.FindOrder(orderId)?.Files.FirstOrDefault(f => f.Name == name);
                return file == null ? Results.NotFound() : Results.File(file.Content, file.ContentType ?? "application/octet-stream", file.Name);
            }
        });
    }

    static IResult Create(Order order, Store store)
    {
        if (new[] { order.IdCity, order.IdEps, order.IdAddress, order.IdentificationType, order.Identification, order.IdFranja, order.DeliveryDate }.Any(string.IsNullOrEmpty))
            return Results.Ok(Resultado("400", "Datos del pedido incompletos"));
        lock (store)
            return Results.Ok(Resultado("100", "Pedido creado", store.AddOrder(order).Id.ToString()));
    }

    static string NullIfEmpty(string value) => string.IsNullOrEmpty(value) ? null : value;

    static string ContentTypeOf(string name) => Path.GetExtension(name).ToLowerInvariant() switch
    {
        ".pdf" => "application/pdf",
        ".jpg" or ".jpeg" => "image/jpeg",
        ".png" => "image/png",
        _ => "application/octet-stream"
    };

    // An order in a list, as the app's OrderStatusItemViewModel reads it ("null" = not rated)
    static object Summary(Order o) => new
    {
        OrderId = o.Id.ToString(),
        CreationDateFormated = o.CreationDate.ToString("dd/MM/yyyy hh:mm tt", CultureInfo.InvariantCulture),
        OrderStatus = o.Status,
        o.Pharmacy,
        o.Identification,
        Qualification = o.Qualification ?? "null"
    };

    static string GroupOf(Order o) =>
        o.Status == OrderStatus.Delivered || o.Status == OrderStatus.Cancelled ? o.Status : OrderStatus.InProcessGroup;

    static bool CanCancel(Order o) => o.Status == OrderStatus.ToProcess;

    // The order as the app's OrderDetailModel reads it ("null" = no comments / not rated)
    static object Detail(Order o, Store store, HttpRequest request)
    {
        var server = ServerUrl(request);
        var isAtWay = o.Status == OrderStatus.OnItsWay;
        var phone = store.FindPatient(o.IdentificationType, o.Identification)?.Phone ?? o.Phone;
        return new
        {
            OrderId = o.Id.ToString(),
            DeliveryDateFormated = DateTime.TryParseExact(o.DeliveryDate, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)
                ? date.ToString("dd/MM/yyyy") : o.DeliveryDate,
            o.Status,
            o.City,
            o.Eps,
            o.Address,
            o.AddressName,
            Comments = string.IsNullOrEmpty(o.Comments) ? "null" : o.Comments,
            CommentsOrder = o.CommentsOrder ?? "",
            Phone = phone,
            o.Identification,
            o.IdentificationType,
            o.TimeZone,
            CreationDate = o.CreationDate.ToString("dd/MM/yyyy hh:mm tt", CultureInfo.InvariantCulture),
            Qualification = o.Qualification ?? "null",
            Paths = o.Files.Select(f => $"{server}api/orders/files/{o.Id}/{Uri.EscapeDataString(f.Name)}").ToList(),
            Formulas = o.Formulas?.DeepClone(),
            IsAtWay = isAtWay,
            CanCancelOrder = CanCancel(o),
            TransporterName = isAtWay ? o.TransporterName : null,
            TelephoneNumber = isAtWay ? o.TelephoneNumber : null,
            AverageToDeliveryTime = isAtWay ? o.AverageToDeliveryTime : null,
            o.Pharmacy,
            TransporterURL = isAtWay && o.TransporterLatitude.HasValue && o.TransporterLongitude.HasValue
                ? string.Format(CultureInfo.InvariantCulture, "{0}web/seguimiento?pedido={1}&latitud={2}&longitud={3}&direccion={4}",
                    server, o.Id, o.TransporterLatitude, o.TransporterLongitude, Uri.EscapeDataString(o.TrackingAddress ?? ""))
                : ""
        };
    }
}
