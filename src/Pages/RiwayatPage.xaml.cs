/*
 * Fills a two-entry menu each time the page appears and navigates by Shell route when an entry is
 * picked. The Appearing handler sets the list, and the selection handler reads the chosen entry's
 * kode to pick between the two history routes.
 */
using QuaneTor.Services;

namespace QuaneTor.Pages;

public partial class RiwayatPage : ContentPage
{
    ReservasiServices _client;
    public RiwayatPage()
    {
        InitializeComponent();
        _client = new ReservasiServices();
        // Loading here rather than in the constructor rebuilds the list every time the page comes
        // back into view.
        Appearing += RiwayatPage_Appearing;
    }

    private async void RiwayatPage_Appearing(object? sender, EventArgs e)
    {
        try
        {
            daftarmenu.ItemsSource = LoadMenu();
        }
        catch (Exception ex)
        {
            // Any exception is shown as an alert rather than escaping the async void handler.
            await DisplayAlert("Error", ex.Message, "OK");
        }
    }

    private List<Menunya> LoadMenu()
    {
        return
        [
            new Menunya { kode = "online", nama = "Reservasi Online" },
            new Menunya { kode = "onsite", nama = "Berobat" }
        ];
    }

    /// <summary>
    /// Only kode is read in this code, by the selection handler to choose the route.
    /// </summary>
    private class Menunya
    {
        public string kode { get; set; } = string.Empty;
        public string nama { get; set; } = string.Empty;
    }

    private async void daftarmenu_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // kode "online" membuka riwayat reservasi, selainnya riwayat berobat
        if (e.CurrentSelection.FirstOrDefault() is Menunya menu)
        {
            await Shell.Current.GoToAsync(menu.kode == "online" ? "RiwayatReservasiPage" : "RiwayatBerobatPage");
        }
    }
}
