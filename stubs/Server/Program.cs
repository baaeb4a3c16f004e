// Stand-in server: answers the PowerSnap app in place of the servers it calls, which can't be had here.
// Start it with `dotnet run --project stubs/Server`; the port comes from appsettings.json (or --urls).
PowerSnap.StandInServer.StandInServer.Build(args).Run();
