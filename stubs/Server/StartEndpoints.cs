// Stand-in for the pharmacy's backend: service tokens, parameters, CMS messages and the log service.
using System.Text.Json;

namespace AppMedicamentos.Server;

public static class StartEndpoints
{
    public record Credentials(string UserName, string Password);

    public record LogRequest(string Url, string Messages);

    public static void Map(WebApplication app, RouteGroupBuilder secured)
    {
        // Service tokens: POST {"UserName","Password"} -> header "Authorization: Bearer <new token>"
        app.MapPost("/api/login", IssueToken);
        app.MapPost("/api/{service}/login", IssueToken);

        // Parameters: all of them, or one by key ("{server}" in a value = this server's address)
        secured.MapGet("/api/parameters", (HttpRequest request, Store store) =>
            Results.Ok(new { Parameters = store.Parameters.Select(p => ForCaller(p, request)) }));
        secured.MapGet("/api/parameters/parameter", (HttpRequest request, Store store) =>
        {
            var parameter = store.Parameters.FirstOrDefault(p => p.Key == request.Query["paramKey"]);
            return Results.Ok(new { Parameter = parameter == null ? null : ForCaller(parameter, request) });
        });

        // CMS messages (no token): POST form name_id=<NAME>
        app.MapPost("/api/cms/content/medicines/restmessage/getbynameid", async (HttpRequest request, Store store) =>
        {
            if (!request.HasFormContentType)
                return Results.BadRequest();
            string name = (await request.ReadFormAsync())["name_id"];
            return name != null && store.Messages.TryGetValue(name, out var content)
                ? Results.Ok(new { NameId = name, Content = content })
                : Results.NotFound(new { Message = $"No existe el mensaje {name}" });
        });

        // Log service (no token): POST {"Url","Messages",...}, kept in memory
        app.MapPost("/api/logs", async (HttpRequest request, Store store) =>
        {
            var body = await new StreamReader(request.Body).ReadToEndAsync();
            LogRequest log;
            try { log = JsonSerializer.Deserialize<LogRequest>(body, new JsonSerializerOptions { PropertyNameCaseInsensitive = true }); }
            catch (JsonException) { return Results.BadRequest(); }
            if (log == null)
                return Results.BadRequest();
            int id;
            lock (store.Logs)
            {
                store.Logs.Add(new LogEntry(DateTime.Now, log.Url, log.Messages, body));
                id = store.Logs.Count;
            }
            return Results.Ok(new { id });
        });
    }

    static async Task<IResult> IssueToken(HttpContext context, Store store)
    {
        Credentials credentials = null;
        try { credentials = await context.Request.ReadFromJsonAsync<Credentials>(); }
        catch (Exception e) when (e is JsonException || e is InvalidOperationException) { }
        if (credentials == null || !store.ServiceAccounts.Any(a => a.UserName == credentials.UserName && a.Password == credentials.Password))
            return ServerApp.Unauthorized("Credenciales de servicio no válidas");
        context.Response.Headers.Authorization = "Bearer " + store.IssueToken();
        return Results.Ok();
    }

    static Parameter ForCaller(Parameter p, HttpRequest request) => new Parameter
    {
        Id = p.Id,
        Key = p.Key,
        Value = p.Value?.Replace("{server}", ServerApp.ServerUrl(request)),
        Active = p.Active
    };
}
