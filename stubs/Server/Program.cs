// Stands in for the hospital API server (not the real one). Start: dotnet run --project stubs/Server -- --urls http://127.0.0.1:5511
QuaneTor.StubServer.ServerApp.Build(args).Run();
