// Stand-in for the pharmacy's backend (see README.md).
var app = WebApplication.CreateBuilder(args).Build();
app.Run();
