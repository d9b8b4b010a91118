/*
 * Tracks whether the device has full internet access. Creating an instance subscribes its handler
 * to connectivity changes, and that handler only logs the access level and the active connection
 * types to the console; the finalizer removes the subscription. The static NetworkCondition
 * property is the check other code reads. Each read queries current connectivity, updates
 * KondisiInternet and, when offline, sets the shared message in General.Pesan.
 */
using Microsoft.Maui.Networking;

using Application = Microsoft.Maui.Controls.Application;
namespace QuaneTor.Services;
/// <summary>
/// helper untuk mengakses kondisi jaringan
/// </summary>
public class NetworkHelpers
{
    /// <summary>
    /// Jenis koneksi, untuk referensi NetworkAccess.Internet harus bernilai 4
    /// </summary>
    public static NetworkAccess KondisiInternet { get; set; }

    public NetworkHelpers()
    {
        Connectivity.ConnectivityChanged += ConnectivityConnectivityChanged;
    }

    ~NetworkHelpers()
    {
        Connectivity.ConnectivityChanged -= ConnectivityConnectivityChanged;
    }

    public void ConnectivityConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
    {
        // Process access
        if (e.NetworkAccess == NetworkAccess.ConstrainedInternet)
        {
            Console.WriteLine("Internet access is available but is limited.");
        }
        else if (e.NetworkAccess != NetworkAccess.Internet)
        {
            Console.WriteLine("Internet access has been lost.");
        }

        // Process connection types
        Console.Write("Connections active: ");

        // Profile names are written back to back with no separator, so WiFi plus cellular prints
        // "WiFiCell"; Unknown prints nothing.
        foreach (var item in e.ConnectionProfiles)
        {
            switch (item)
            {
                case ConnectionProfile.Bluetooth:
                    Console.Write("Bluetooth");
                    break;
                case ConnectionProfile.Cellular:
                    Console.Write("Cell");
                    break;
                case ConnectionProfile.Ethernet:
                    Console.Write("Ethernet");
                    break;
                case ConnectionProfile.WiFi:
                    Console.Write("WiFi");
                    break;
                case ConnectionProfile.Unknown:
                    break;
            }
        }
        Console.WriteLine();
    }

    /// <summary>
    /// cek kondisi jaringan
    /// </summary>
    /// <returns></returns>
    public static bool NetworkCondition
    {
        get
        {
            bool hasil = false;
            // Only full Internet access counts; ConstrainedInternet, which the change handler
            // reports as limited, returns false here.
            if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
            {
                KondisiInternet = NetworkAccess.Internet;
                hasil = true;
            }
            else
            {
                // Any state other than Internet is stored as Unknown rather than as the actual
                // access value.
                KondisiInternet = NetworkAccess.Unknown;
                Models.General.Pesan = "Periksa Koneksi Internet Anda";
                hasil = false;
            }
            return hasil;
        }
    }
}
