// Stand-in for the app's web API, which is not here: run it with `dotnet run --project stubs/DraletoApi`.
DraletoApi.DraletoApiServer.Create(args).Run();
