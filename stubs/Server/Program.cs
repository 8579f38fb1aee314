// Stand-in for the pharmacy's backend (see README.md): `dotnet run --project stubs/Server [-- --urls http://127.0.0.1:PORT]`.
AppMedicamentos.Server.ServerApp.Build(args).Run();
