using QuaneTor.Helpers;
using QuaneTor.Models;
using QuaneTor.Services;

namespace QuaneTor.Pages;

/// <summary>
/// halaman antrean: daftar loket dan nomor yang sedang dipanggil per gedung
/// </summary>
public partial class AntreanMainPage : ContentPage
{
    private readonly ReservasiServices _client;

    public AntreanMainPage()
    {
        InitializeComponent();
        _client = new ReservasiServices();
        Appearing += AntreanMainPage_Appearing;
    }

    private void AntreanMainPage_Appearing(object? sender, EventArgs e)
    {
        StatusbarHelpers.StatusbarColor(this, General.Hex_abu_tua, true);
        // Runs on every Appearing, so the counters are fetched again each time the page comes
        // back into view.
        LoadDaftarLoket();
    }

    private async void LoadDaftarLoket()
    {
        Loadingdatahelpers.LoadIndicatorEvent(loading_progress, [head_navbar, grid_loket], true);
        try
        {
            var data = await _client.DaftarLoket();
            if (data != null)
            {
                list_loket.ItemsSource = data;
            }
        }
        catch (Exception err)
        {
            await DisplayAlert("Error", err.Message, "OK");
        }
        finally
        {
            // head_navbar is left out here, so after loading its visibility is decided by the
            // scroll handler.
            Loadingdatahelpers.LoadIndicatorEvent(loading_progress, [grid_loket], false);
        }
    }

    private void PilihLoketTapped(object sender, TappedEventArgs e)
    {
        if (sender is Frame frame && frame.BindingContext is LoketModels loket)
        {
            LoadMonitoringAntrean(loket.gedung);
        }
    }

    /// <summary>
    /// tampilkan nomor antrean yang sedang dipanggil di gedung loket yang dipilih
    /// </summary>
    private async void LoadMonitoringAntrean(string gedung)
    {
        grid_monitoring.IsVisible = true;
        judul_monitoring.Text = $"Nomor Dipanggil - {gedung}";
        Loadingdatahelpers.LoadIndicatorEvent(loading_monitoring, [list_monitoring], true);
        try
        {
            list_monitoring.ItemsSource = await _client.MonitoringAntrian(gedung);
        }
        catch (Exception err)
        {
            await DisplayAlert("Error", err.Message, "OK");
        }
        finally
        {
            Loadingdatahelpers.LoadIndicatorEvent(loading_monitoring, [list_monitoring], false);
        }
    }

    private void layout_konten_Scrolled(object sender, ScrolledEventArgs e)
    {
        // 150 matches the HeightRequest of the HeaderPageBox, so the compact header appears once
        // the large header has scrolled out of view.
        head_navbar.IsVisible = e.ScrollY >= 150;
    }
}
