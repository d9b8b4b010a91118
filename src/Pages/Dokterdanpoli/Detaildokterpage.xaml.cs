/*
 * Shows one doctor's photo, name and clinic from _dokter each time the page appears, then fetches
 * that doctor's schedule list through the service and binds it to card_jadwal_dokter. The loading
 * indicator is switched on in the Appearing handler and switched off only in LoadJadwal's finally
 * block.
 */
using QuaneTor.Helpers;
using QuaneTor.Models;
using QuaneTor.Services;

namespace QuaneTor.Pages.Dokterdanpoli;

public partial class Detaildokterpage : ContentPage
{
    /// <summary>
    /// Callers must assign this before the page appears, because the Appearing handler reads its
    /// fields and its iddokter.
    /// </summary>
    public DokterCareModels _dokter { get; set; } = new();
    private ArikelPromosiServices _client { get; set; } = new();
    public Detaildokterpage()
	{
		InitializeComponent();
        Appearing += Detaildokterpage_Appearing;
    }

    private void Detaildokterpage_Appearing(object sender, EventArgs e)
    {
        Loadingdatahelpers.LoadIndicatorEvent(loading_progress, new List<object> () {card_jadwal_dokter}, true);
        try
        {
            thumbnail.GambarLatar = _dokter.link_foto;
            nama_dokter.Text = _dokter.namadokter;
            poli_dokter.Text = _dokter.namapoli;

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await LoadJadwal();
            });

        }
        catch (Exception ex)
        {
            DisplayAlert("Error", ex.Message, "OK");
        }
    }

    private async Task LoadJadwal()
    {
        StatusbarHelpers.StatusbarColor(this, Models.General.Hex_putih, StatusBarStyleProp: false);
        try
        {
            List<DetailDokterCareModels> result = await _client.Detailjadwaldokterbyid(_dokter.iddokter);
            // A null result leaves whatever ItemsSource was bound before.
            if (result != null)
            {
                card_jadwal_dokter.ItemsSource = result;
            }

        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", ex.Message, "OK");
        }
        finally
        {
            // Runs on success or error, so the indicator never stays on after a failed fetch.
            Loadingdatahelpers.LoadIndicatorEvent(loading_progress, new List<object>() { card_jadwal_dokter }, false);

        }
    }


}
