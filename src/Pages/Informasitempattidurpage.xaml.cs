/*
 * Shows bed information as a list each time the page appears: it colours the status bar, fetches
 * the data from ReservasiServices, rebuilds a class-code-to-name map and binds the rows sorted by
 * class code, then room name. A loading indicator wraps the fetch, and the header bar appears only
 * after scrolling.
 */
using QuaneTor.Custom;
using QuaneTor.Models;
using QuaneTor.Services;

namespace QuaneTor.Pages;

public partial class Informasitempattidurpage : ContentPage
{
    Dictionary<string, string> Listkelas { get; set; } = new Dictionary<string, string>();
    private readonly ReservasiServices _client;
    public Informasitempattidurpage()
	{
		InitializeComponent();
        _client = new ReservasiServices();
        Appearing += Informasitempattidurpage_Appearing;
    }

    private void Informasitempattidurpage_Appearing(object? sender, EventArgs e)
    {
        Helpers.StatusbarHelpers.StatusbarColor(this, General.Hex_abu_tua, true);
        // Runs on every appearance, so the data is fetched again each time the page is shown.
        Loaddatabed();
    }

    private async void Loaddatabed()
    {
        Helpers.Loadingdatahelpers.LoadIndicatorEvent(loading_progress, [head_navbar, grid_tempat_tidur], true);
        try
        {
            var Data = await _client.Listinfobed();

            if (Data != null)
            {
                // Cleared first because reloads refill it; DistinctBy keeps the first row per
                // kodekelas, so Add never meets a duplicate key.
                Listkelas.Clear();
                foreach (var item in Data.DistinctBy(x => x.kodekelas).ToList())
                {
                    Listkelas.Add(item.kodekelas, item.namakelas);
                }
                list_tempat_tidur.ItemsSource = Data
                    .OrderBy(x => x.kodekelas)
                    .ThenBy(x => x.namaruang)
                    .ToList();
            }
        }
        catch (Exception err)
        {
            await DisplayAlert("Error", err.Message, "OK");
        }
        finally
        {
            // Runs even when the fetch throws, so the loading state always ends.
            Helpers.Loadingdatahelpers.LoadIndicatorEvent(loading_progress, [grid_tempat_tidur], false);
        }
    }

    private void layout_konten_Scrolled(object sender, ScrolledEventArgs e)
    {
        // For example, ScrollY 149 hides the bar and 150 shows it.
        head_navbar.IsVisible = e.ScrollY >= 150;
    }
}
