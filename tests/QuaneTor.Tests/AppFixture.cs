using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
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

    /// <summary>The replacement server's data: its seed and what the app stored.</summary>
    public Store Store => server.Services.GetRequiredService<Store>();

    /// <summary>The page shown once the app had started and settled, and the screen then.</summary>
    public Microsoft.Maui.Controls.Page? StartPage { get; }
    public string StartScreen { get; }

    /// <summary>Exceptions that would have crashed the app during its start.</summary>
    public IReadOnlyList<Exception> StartCrashes { get; }

    /// <summary>The phone's printed lines, for a failing test's message.</summary>
    public string Transcript => string.Join(Environment.NewLine, Phone.Log);

    /// <summary>Makes the "Operasional" row point at <paramref name="url"/> (the app's own server table).</summary>
    public void UseServer(string url) => Phone.OnUi(() =>
    {
        foreach (var s in QuaneTor.App.SQLiteServer.LoadAll().ToList())
        {
            s.IsAktif = s.Nama == "Operasional";
            if (s.IsAktif) s.Server = url;
            QuaneTor.App.SQLiteServer.UpdateData(s);
        }
    });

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

/// <summary>A tiny local server on a free loopback port: each request's URL gives the HTTP status and body.</summary>
sealed class LocalApi : IDisposable
{
    readonly HttpListener listener = new();

    public LocalApi(Func<Uri, (int status, string body)> answer)
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Url = $"http://127.0.0.1:{port}/api/";
        listener.Prefixes.Add(Url);
        listener.Start();
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                var (status, body) = answer(context.Request.Url!);
                context.Response.StatusCode = status;
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.ContentType = "application/json";
                if (bytes.Length > 0)
                    await context.Response.OutputStream.WriteAsync(bytes);
                context.Response.Close();
            }
        });
    }

    /// <summary>Answers GET/POST under /api/ with fixed results in the server's envelope.</summary>
    public LocalApi(Dictionary<string, string> results) : this(url =>
    {
        var path = Uri.UnescapeDataString(url.PathAndQuery)["/api/".Length..];
        return (200, results.TryGetValue(path, out var result)
            ? JsonSerializer.Serialize(new { code = "200", result })
            : JsonSerializer.Serialize(new { code = "404", result = "tidak ada: " + path }));
    })
    { }

    public string Url { get; }

    public void Dispose() => listener.Close();
}
