// Stand-in for the pharmacy's backend: builds the web app (store, service-token check, routes).
// Tests start it in-process: ServerApp.Build("--urls", "http://127.0.0.1:0"), StartAsync, then read app.Urls.
namespace AppMedicamentos.Server;

public static class ServerApp
{
    public const string DefaultUrl = "http://127.0.0.1:5080";

    public static WebApplication Build(params string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        if (string.IsNullOrEmpty(builder.Configuration["urls"]))
            builder.WebHost.UseUrls(DefaultUrl);
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        builder.Services.AddSingleton(Store.Load(Path.Combine(AppContext.BaseDirectory, "data.json")));
        // JSON names exactly as written here (the app reads them with Newtonsoft, case-insensitively)
        builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);

        var app = builder.Build();
        var secured = app.MapGroup("").AddEndpointFilter(RequireServiceToken);
        LocationEndpoints.Map(secured);
        AddressEndpoints.Map(secured);
        DeliveryEndpoints.Map(secured);
        FormulaEndpoints.Map(secured);
        StartEndpoints.Map(app, secured);
        AccountEndpoints.Map(secured);
        OrderEndpoints.Map(app, secured);
        NotificationEndpoints.Map(secured);
        TurnEndpoints.Map(secured);
        return app;
    }

    // Every call but the token, CMS and log ones needs "Authorization: Bearer <token issued here>".
    static async ValueTask<object> RequireServiceToken(EndpointFilterInvocationContext context, EndpointFilterDelegate next)
    {
        var store = context.HttpContext.RequestServices.GetRequiredService<Store>();
        var header = context.HttpContext.Request.Headers.Authorization.ToString();
        var token = header.StartsWith("Bearer ") ? header.Substring(7).Trim() : "";
        if (token.Length == 0 || !store.Tokens.ContainsKey(token))
            return Unauthorized("Token de servicio no válido o ausente");
        return await next(context);
    }

    public static IResult Unauthorized(string message) =>
        Results.Json(new { IsSuccess = false, Message = message }, statusCode: StatusCodes.Status401Unauthorized);

    // One result item, as the app's Resultado reads it ("id", "codigo", "descripcion")
    public static object Resultado(string code, string description, string id = null) =>
        new { id, codigo = code, descripcion = description };

    public static object[] Codes(string code, string description) => new[] { Resultado(code, description) };

    // The server's own address as the caller sees it, e.g. "http://127.0.0.1:5080/"
    public static string ServerUrl(HttpRequest request) => $"{request.Scheme}://{request.Host}{request.PathBase}/";
}
