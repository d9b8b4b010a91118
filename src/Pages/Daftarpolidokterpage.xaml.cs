/*
 * Shows a searchable list of clinics loaded from a service. Each time the page appears, it hooks
 * the search control's inner Entry, clears the search text and reloads the list, keeping a copy in
 * _listpoli. Typing filters that copy by name into a separate collection shown in grid_tampung and
 * hides the main grid. Clearing the text brings the main grid back. Tapping a card looks up its
 * ClassId in the copy and opens the doctor list for that clinic.
 */
using CommunityToolkit.Maui.Core.Platform;
using QuaneTor.Custom;
using QuaneTor.Helpers;
using QuaneTor.Models;
using QuaneTor.Pages.Dokterdanpoli;
using QuaneTor.Services;
namespace QuaneTor.Pages;

public partial class Daftarpolidokterpage : ContentPage
{
    private ArikelPromosiServices _client { get; set; }

    //untuk filter pencarian poli
    Entry inputan_cari_poli_temp = new Entry();
    /// <summary>
    /// Last successfully loaded list. Filtering and tap lookup both read it, so a failed or null
    /// load leaves the previous data in use.
    /// </summary>
    List<PolidokterCareModels> _listpoli { get; set; } = new List<PolidokterCareModels>();
    public Daftarpolidokterpage()
    {
        InitializeComponent();
        _client = new ArikelPromosiServices();
        Appearing += Daftarpolidokterpage_Appearing;
    }

    private void Daftarpolidokterpage_Appearing(object? sender, EventArgs e)
    {
        //ubah warna status bar
        StatusbarHelpers.StatusbarColor(this, Models.General.Hex_abu_tua, true);
        // Runs on every appearance; the search handlers are removed before they are added, so
        // each stays attached once.
        InitializePencarian();
        ClearInputanCari();
        Loaddaftarpoli();
    }

    void ClearInputanCari()
    {
        input_cari_poli.TextEntry = "";
        inputan_cari_poli_temp.Text = "";

        input_cari_poli.Unfocus();
        inputan_cari_poli_temp.Unfocus();
    }

    void InitializePencarian()
    {
        // Looks among the direct children for a Frame with ZIndex -1 whose content Grid has an
        // Entry as its first child. If several match, the last one is kept.
        foreach (var child in input_cari_poli.Children.ToList())
        {
            // Cek apakah anak ini tipe Frame
            if (child is Frame frame)
            {
                if (frame is Frame && frame.ZIndex == -1)
                {

                    var grid_terdalam = frame.Content as Grid;

                    if (grid_terdalam != null)
                    {
                        var entry_terdalam = grid_terdalam.FirstOrDefault();

                        if (entry_terdalam is Entry entri)
                        {
                            inputan_cari_poli_temp = entri;
                            // Removing before adding keeps each handler attached once across
                            // repeated appearances.
                            inputan_cari_poli_temp.TextChanged -= input_cari_poli_TextChanged;
                            inputan_cari_poli_temp.TextChanged += input_cari_poli_TextChanged;
                            inputan_cari_poli_temp.Unfocused -= input_cari_poli_Unfocused;
                            inputan_cari_poli_temp.Unfocused += input_cari_poli_Unfocused;
                        }
                    }
                }
            }
        }
    }

    async void Loaddaftarpoli()
    {
        Loadingdatahelpers.LoadIndicatorEvent(loading_progress, new List<object> { layout_konten }, true);
        try
        {
            var datanya = await _client.Daftarpolicare(0, 500);
            // A null result leaves both _listpoli and the grid unchanged.
            if (datanya != null)
            {
                _listpoli = datanya;
                card_poliklinik_grid.ItemsSource = datanya;
            }
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", ex.Message, "OK");
        }
        finally
        {
            // Runs after errors too, so the loading indicator is always switched off.
            Loadingdatahelpers.LoadIndicatorEvent(loading_progress, new List<object> { layout_konten }, false);
        }
    }

    void Navigasidaftardokterpoli(object sender, TappedEventArgs e)
    {
        var element = (Frame)sender; //snder sebelumnya berupa object

        // The tapped Frame's ClassId must equal a clinic id. Taps with no match do nothing.
        var idpoli = element.ClassId;

        var finidpoli = _listpoli.FirstOrDefault(x => x.id == idpoli);

        if(finidpoli != null)
            Navigation.PushAsync(new Daftardokterdipoli(finidpoli));
    }

    void input_cari_poli_TextChanged(object? sender, TextChangedEventArgs e)
    {
        if(e.NewTextValue.Length > 0)
        {
            // Each non-empty change builds a new PoliCollectionList from the full copy. An empty
            // match still replaces the main grid with an empty list.
            var datafilter = _listpoli.Where(x => Helpers.ValidasiInput.CompareOrdinalString(x.nama, e.NewTextValue)).ToList();

            if(datafilter != null)
            {
                var collection_listpoli = new PoliCollectionList
                {
                    ItemsSource = datafilter
                };

                grid_tampung.Children.Clear();
                grid_tampung.Children.Add(collection_listpoli);
                grid_tampung.IsVisible = true;
                card_poliklinik_grid.IsVisible = false;
            }
        }
        else
        {
            // Clearing the text restores the full grid without querying the service again.
            grid_tampung.IsVisible = false;
            card_poliklinik_grid.IsVisible = true;
        }
    }

    void Button_Clicked(object? sender, EventArgs e)
    {
        input_cari_poli.Unfocus();
    }

    async void input_cari_poli_Unfocused(object? sender, FocusEventArgs e)
    {
        // Hides the soft keyboard whenever the inner Entry loses focus.
        await inputan_cari_poli_temp.HideKeyboardAsync(CancellationToken.None);
    }

    void layout_konten_Scrolled(object sender, ScrolledEventArgs e)
    {

    }
}
