/*
 * Sets up the app at startup. The constructor takes a ServerSqlite instance, sets an AppShell as
 * the main page, forces the light theme, then stores the instance in a static property and calls
 * ResetTableData and then Generateserverall on it. AppShell maps string route names to page types
 * so Shell navigation can open those pages by name.
 */
using QuaneTor.Services;
using Microsoft.Maui.Storage;

namespace QuaneTor;

public partial class App : Application
{
    /// <summary>
    /// Holds the instance passed to the App constructor so other code can reach it statically; the
    /// private setter means only App can replace it.
    /// </summary>
    public static ServerSqlite SQLiteServer { get; private set; }
    public static PasienSqlite SQLitePasien { get; private set; }
    public static FilterkategoriSqlite FilterKategoriSql { get; private set; }

    public App(ServerSqlite sequel)
    {
        InitializeComponent();

        MainPage = new AppShell();
        // Overrides the device theme, so the app keeps the light theme even when the system uses
        // dark mode.
        Microsoft.Maui.Controls.Application.Current.UserAppTheme = Microsoft.Maui.ApplicationModel.AppTheme.Light;

        InitializeLocalDB(sequel);
    }

    private static void InitializeLocalDB(ServerSqlite sequel)
    {
        SQLiteServer = sequel;
        // Runs each time App is constructed, and before Generateserverall, so the table data is
        // reset and then generated again on every launch.
        SQLiteServer.ResetTableData();
        SQLiteServer.Generateserverall();
    }
}

public partial class AppShell : Shell
{
    public AppShell()
    {
        InitializeComponent();

        // Initialize routes
        Routing.RegisterRoute("UpdateAppPage", typeof(Pages.UpdateAppPage));
        // Navigation uses the string key, not the class name, so each key must match the name
        // given when navigating.
        Routing.RegisterRoute("UnderMaintenancePage", typeof(Pages.UnderMaintenancePage));
        Routing.RegisterRoute("RiwayatPage", typeof(Pages.RiwayatPage));
        Routing.RegisterRoute("RiwayatReservasiPage", typeof(Pages.RiwayatReservasiPage));
        Routing.RegisterRoute("RiwayatBerobatPage", typeof(Pages.RiwayatBerobatPage));
        Routing.RegisterRoute("PilihJenisPelaporanPage", typeof(Pages.PilihJenisPelaporanPage));
        Routing.RegisterRoute("Kontakpage", typeof(Pages.Kontakpage));
        Routing.RegisterRoute("Informasitempattidurpage", typeof(Pages.Informasitempattidurpage));
        Routing.RegisterRoute("HalamanPelaporanPage", typeof(Pages.HalamanPelaporanPage));
        Routing.RegisterRoute("FullMenuUtama", typeof(Pages.FullMenuUtama));
        Routing.RegisterRoute("CekPasienPage", typeof(Pages.CekPasienPage));
        Routing.RegisterRoute("AntreanMainPage", typeof(Pages.AntreanMainPage));
        Routing.RegisterRoute("KonfirmasiPendaftaranPage", typeof(Pages.KonfirmasiPendaftaranPage));
        Routing.RegisterRoute("PendaftaranPasienBaru", typeof(Pages.Pasien.PendaftaranPasienBaru));
        Routing.RegisterRoute("LoginPage", typeof(Pages.Pasien.LoginPage));
        Routing.RegisterRoute("InitPasienPage", typeof(Pages.Pasien.InitPasienPage));
        Routing.RegisterRoute("DetailPasienPage", typeof(Pages.Pasien.DetailPasienPage));
        Routing.RegisterRoute("Detaildokterpage", typeof(Pages.Dokterdanpoli.Detaildokterpage));
        Routing.RegisterRoute("Daftardokterdipoli", typeof(Pages.Dokterdanpoli.Daftardokterdipoli));
        Routing.RegisterRoute("Daftarpolidokterpage", typeof(Pages.Daftarpolidokterpage));
        Routing.RegisterRoute("Detailartikelpage", typeof(Pages.ArtikelPromosi.Detailartikelpage));
        Routing.RegisterRoute("Listartikelpage", typeof(Pages.ArtikelPromosi.Listartikelpage));
        Routing.RegisterRoute("GantiServerPage", typeof(Custom.GantiServerPage));
    }
}
