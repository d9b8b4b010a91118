/*
 * Shows a bottom sheet that loads the rooms for the current patient group, lists them, filters
 * them as the user types, and closes once one is picked. The constructor turns the loading
 * indicator on and starts the fetch without waiting for it. The fetch ends by turning the
 * indicator off. The fetched rooms stay cached, and every filter is run against that cache. The
 * picked room goes into a public static property that outlives the sheet.
 */
using The49.Maui.BottomSheet;
using QuaneTor.Services;
using QuaneTor.Models;
using QuaneTor.Helpers;
using Microsoft.Maui.Controls.Shapes;

namespace QuaneTor.Custom;

public partial class PencarianRuangan : BottomSheetEmpty
{
    #region Variable

    protected readonly ReservasiServices service;

    private Entry inputan_nama_ruangan { get; set; } = new Entry();

    /// <summary>
    /// Holds the full fetched list and is never narrowed, so deleting search text can widen the
    /// results again.
    /// </summary>
    private List<RuanganModels> listRuangan { get; set; } = new List<RuanganModels>(); 

    #endregion

    public PencarianRuangan()
	{
		InitializeComponent();

        Loadingdatahelpers.LoadIndicatorEvent(loading, [CbRuangan],true);

        service = new ReservasiServices();

        LoadRuangan();

        InitializeRuanganChanged();
    }

    #region MyRegion

    private async void LoadRuangan()
    {
        try
        {
            await Task.Delay(1000);
            var lokasi = await service.Ruangan(KelompokPasienModels.kdKelompokPasien);

            // On a null or empty result the cache stays empty, and the text filter then does
            // nothing.
            if(lokasi != null && lokasi.Count() > 0)
            {
                listRuangan.AddRange(lokasi);
                CbRuangan.ItemsSource = listRuangan;
            }
        }
        catch (Exception x)
        {
            await Application.Current?.MainPage?.DisplayAlert("Error", x.Message, "OK");
        }
        finally
        {
            Loadingdatahelpers.LoadIndicatorEvent(loading, [CbRuangan], false);
        }

    }

    private void InitializeRuanganChanged()
    {
        // Uses the Entry that is the first child of a Grid inside a Frame. If several match, the
        // last one found is used.
        foreach (var item in tb_pencarian_ruangan.Children.ToList())
        {
            if (item is Frame frame)
            {
                if (frame.Content is Grid grid)
                {
                    if (grid.FirstOrDefault() is Entry entry)
                    {
                        inputan_nama_ruangan = entry;
                        // Removing the handler before adding it keeps a single subscription.
                        inputan_nama_ruangan.TextChanged -= tb_pencarian_ruangan_TextChanged;
                        inputan_nama_ruangan.TextChanged += tb_pencarian_ruangan_TextChanged;
                    }
                }
            }
        }
    }

    private async void tb_pencarian_ruangan_TextChanged(object sender, TextChangedEventArgs e)
    {
        if (listRuangan.Count() > 0)
        {
            Loadingdatahelpers.LoadIndicatorEvent(loading, [CbRuangan],true);

            var paramSearch = ConvertBase64.TextOutlineSearchEntry(tb_pencarian_ruangan);

            List<RuanganModels> daftar = listRuangan.Where(x => ValidasiInput.CompareOrdinalString(x.namaRuangan, paramSearch)).ToList();

            await Task.Delay(500);

            if (daftar != null)
            {
                CbRuangan.ItemsSource = daftar;
                CbRuangan.IsVisible = true;
            }

            Loadingdatahelpers.LoadIndicatorEvent(loading, [CbRuangan], false);

        }
    }

    public static RuanganModels ruanganSelected { get; set; }

    private async void CbRuangan_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        // The property is reset first, so a null selection or an exception leaves an empty model
        // rather than a stale pick.
        ruanganSelected = new RuanganModels();
        try
        {
            var ListView = sender as ListView;
            var dataSelected = ListView.SelectedItem as RuanganModels;
            if(dataSelected != null)
            {
                ruanganSelected = dataSelected;
                await DismissAsync();
            }

        }
        catch(Exception)
        {
            return;
        }
    }

    #endregion

}
