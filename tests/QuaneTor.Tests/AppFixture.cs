using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using PhoneHost;
using QuaneTor.StubServer;
using Xunit;

// MAUI keeps static state (Application.Current, Shell.Current, the dispatcher): one app per test
// process, so no test runs in parallel with another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuaneTor.Tests;

/// <summary>
/// Starts the replacement API server in-process on a free loopback port, points API_SERVER_URL at
/// it, and starts the app through the phone stand-in (QuaneTor.MauiProgram.CreateMauiApp).
/// </summary>
public sealed class AppFixture : IDisposable
{
    readonly WebApplication server;

    public AppFixture()
    {
        server = ServerApp.Build(["--urls", "http://127.0.0.1:0"]);
        server.StartAsync().GetAwaiter().GetResult();
        var address = server.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
        ServerAddress = address.TrimEnd('/') + "/";
        ApiServerUrl = ServerAddress + "api/";

        Phone = Phone.Start(new PhoneOptions { ApiServerUrl = ApiServerUrl, Out = null });
        StartPage = Phone.TopPage;
        StartScreen = Phone.Screen();
        StartCrashes = Phone.Crashes;
    }

    /// <summary>The replacement server's root, e.g. http://127.0.0.1:40123/.</summary>
    public string ServerAddress { get; }

    /// <summary>The address the app was given (API_SERVER_URL): the server root plus "api/".</summary>
    public string ApiServerUrl { get; }

    public Phone Phone { get; }

    /// <summary>The replacement server's in-memory data (seed, settings, bookings, logs, e-mails).</summary>
    public Store Store => server.Services.GetRequiredService<Store>();

    /// <summary>The page shown once the app had started and settled, and the screen then.</summary>
    public Microsoft.Maui.Controls.Page? StartPage { get; }
    public string StartScreen { get; }

    /// <summary>Exceptions that would have crashed the app during its start.</summary>
    public IReadOnlyList<Exception> StartCrashes { get; }

    /// <summary>The phone's printed lines, for a failing test's message.</summary>
    public string Transcript => string.Join(Environment.NewLine, Phone.Log);

    public void Dispose()
    {
        server.StopAsync().GetAwaiter().GetResult();
        ((IDisposable)server).Dispose();
    }
}

[CollectionDefinition(Name)]
public sealed class AppCollection : ICollectionFixture<AppFixture>
{
    public const string Name = "app";
}
