using System.Reflection;
using Microsoft.Maui.Controls;
using Xunit;

namespace QuaneTor.Tests;

[Collection(AppCollection.Name)]
public sealed class StartTests(AppFixture app)
{
    /// <summary>J1: MauiProgram starts the app: the server list is rebuilt with the API_SERVER_URL row
    /// active, the shell has the tabs Beranda, Pendaftaran, Artikel, and Beranda (MainPage) is shown.</summary>
    [Fact]
    public void J1_the_app_starts_on_Beranda_with_the_server_list_rebuilt()
    {
        var (tabs, servers, active) = app.Phone.OnUi(() => (
            app.Phone.Shell.CurrentItem.Items.Select(s => s.Title).ToArray(),
            QuaneTor.App.SQLiteServer.LoadAll().ToList(),
            QuaneTor.App.SQLiteServer.ServerName));

        Assert.Equal(["Beranda", "Pendaftaran", "Artikel"], tabs);
        Assert.Equal(3, servers.Count);
        Assert.Equal(app.ApiServerUrl, Assert.Single(servers, s => s.IsAktif).Server);
        Assert.Equal(app.ApiServerUrl, active);
        Assert.IsType<QuaneTor.MainPage>(app.StartPage);
        Assert.Contains("[tabs] *Beranda* | Pendaftaran | Artikel", app.StartScreen);
        Assert.Empty(app.StartCrashes);
    }

    /// <summary>J1: reading the active server, as every API call does, opens no further handle on the server list's file.</summary>
    [Fact]
    public void Reading_the_active_server_keeps_one_database_handle()
    {
        static int Terbuka() => Directory.GetFiles("/proc/self/fd").Count(fd =>
        {
            try { return new FileInfo(fd).LinkTarget?.EndsWith("server.db3") == true; }
            catch (IOException) { return false; }
        });
        var sebelum = Terbuka();
        for (var i = 0; i < 20; i++)
            Assert.Equal(app.ApiServerUrl, QuaneTor.App.SQLiteServer.ServerName);
        Assert.Equal(1, sebelum);
        Assert.Equal(sebelum, Terbuka());
    }

    /// <summary>Every page and control of the app that has a public parameterless constructor constructs.</summary>
    [Fact]
    public void Every_page_and_control_constructs()
    {
        var types = typeof(QuaneTor.App).Assembly.GetTypes()
            .Where(t => t.Namespace?.StartsWith("QuaneTor", StringComparison.Ordinal) == true
                        && !t.IsAbstract && !t.ContainsGenericParameters
                        && typeof(Element).IsAssignableFrom(t) && !typeof(Application).IsAssignableFrom(t) && !typeof(Shell).IsAssignableFrom(t)
                        && t.GetConstructor(Type.EmptyTypes) is { IsPublic: true })
            .OrderBy(t => t.FullName)
            .ToList();
        Assert.NotEmpty(types);

        var failures = app.Phone.OnUi(() =>
        {
            var failed = new List<string>();
            foreach (var type in types)
            {
                try { Activator.CreateInstance(type); }
                catch (TargetInvocationException e) { failed.Add($"{type.FullName}: {e.InnerException?.GetType().Name}: {e.InnerException?.Message}"); }
            }
            return failed;
        });
        app.Phone.Settle();

        Assert.True(failures.Count == 0, "These did not construct:" + Environment.NewLine + string.Join(Environment.NewLine, failures));
    }
}
