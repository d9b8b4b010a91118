/*
 * Lists the doctors of one polyclinic in a MAUI page and lets the user search them by name. On
 * every Appearing event the page sets its titles from the poli, starts an async fetch of that
 * poli's doctors, hooks the inner Entry of the custom search control and clears the search text.
 * Loaddokterbypoli is async void, so the hooking and clearing run while the fetch is still
 * pending. Typing filters the cached list, and tapping a card opens the detail page of the doctor
 * whose id the tapped Frame holds.
 */
using QuaneTor.Handlers;
using QuaneTor.Helpers;
using QuaneTor.Models;
using QuaneTor.Services;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using CommunityToolkit.Maui.Core.Platform;
using CommunityToolkit.Maui.Views;
using System.Collections.Generic;
namespace QuaneTor.Pages.Dokterdanpoli;

public partial class Daftardokterdipoli : ContentPage
{
    /// <summary>
    /// Poli passed to the constructor; its nama sets both titles and its id selects the doctors to
    /// fetch.
    /// </summary>
    private PolidokterCareModels _idpoli { get; set; }
    private ArikelPromosiServices _client { get; set; }
    /// <summary>
    /// Starts as a detached Entry so the clear and unfocus calls work before the real inner Entry
    /// is found.
    /// </summary>
    private Entry inputan_cari_dokter_temp = new();
    /// <summary>
    /// Full list from the last non-empty fetch; filtering only changes ItemsSource, so this cache
    /// is never narrowed.
    /// </summary>
    private List<DokterCareModels> _listDokter { get; set; } = new();
    //page constructor
    public Daftardokterdipoli(PolidokterCareModels infopoli)
    {
        InitializeComponent();
        _client = new ArikelPromosiServices();
        _idpoli = infopoli;

        // Because loading is tied to Appearing, the list is fetched again each time the page is
        // shown, such as on return from the detail page.
        this.Appearing += Daftardokterdipoli_Appearing;
    }

    private void Daftardokterdipoli_Appearing(object? sender, EventArgs e)
    {
        Title = _idpoli.nama;
        thumbnail.TitlePage = _idpoli.nama;
        StatusbarHelpers.StatusbarColor(this, General.Hex_abu_tua,true);
        Loaddokterbypoli();
        InitializePencarian();
        ClearInputanCari();
    }

    private void ClearInputanCari()
    {
        input_cari_dokter.TextEntry = "";
        inputan_cari_dokter_temp.Text = "";
        input_cari_dokter.Unfocus();
        inputan_cari_dokter_temp.Unfocus();
    }

    //Handling user input search
    private void InitializePencarian()
    {
        // Takes a Frame with ZIndex -1 whose Grid content has an Entry as its first child; if
        // several match, the last one is kept.
        foreach (var child in input_cari_dokter.Children.ToList())
        {
            if (child is Frame frame)
            {
                if (frame != null)
                {
                    if (frame.ZIndex == -1)
                    {
                        var grid = frame.Content as Grid;
                        if (grid != null)
                        {
                            var find = grid.FirstOrDefault() as Entry;
                            if (find != null)
                            {
                                inputan_cari_dokter_temp = find;
                                // InitializePencarian runs each time the page appears, so each
                                // handler is removed before it is added and stays attached once.
                                inputan_cari_dokter_temp.TextChanged -= input_cari_poli_TextChanged;
                                inputan_cari_dokter_temp.TextChanged += input_cari_poli_TextChanged;
                                inputan_cari_dokter_temp.Unfocused -= input_cari_poli_Unfocused;
                                inputan_cari_dokter_temp.Unfocused += input_cari_poli_Unfocused;
                            }
                        }
                    }
                }
            }
        }
    }

    //Create method for call doctor by refer id doctor polyclinic api
    private async void Loaddokterbypoli()
    {
        // The loading state is switched on here and switched off in finally, so it also ends after
        // an error.
        Loadingdatahelpers.LoadIndicatorEvent(loading_progress, new List<object> { layout_konten }, true);
        try
        {
            var checkdata = await _client.Daftardoktercarebypoli(_idpoli.id);
            if (checkdata != null)
            {
                // A null or empty result keeps the previous list and ItemsSource.
                if (checkdata.Count > 0)
                {
                    _listDokter = checkdata;
                    card_dokter_list.ItemsSource = checkdata;
                }
            }
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", ex.Message, "OK");
        }
        finally
        {
            Loadingdatahelpers.LoadIndicatorEvent(loading_progress, new List<object> { layout_konten }, false);
        }
    }

    //user input text changed
    private void input_cari_poli_TextChanged(object sender, TextChangedEventArgs e)
    {
        // Each keystroke filters the full cache again, so deleting characters widens the results,
        // and empty text restores every doctor.
        if (e.NewTextValue.Length > 0)
        {
            var finduser = _listDokter
                        .Where(x => ValidasiInput.CompareOrdinalString(x.namadokter, e.NewTextValue))
                        .ToList();
            if (finduser != null)
            {
                card_dokter_list.ItemsSource = finduser;
            }
        }
        else
        {
            card_dokter_list.ItemsSource = _listDokter;
        }
    }
    //user input is outfocus event
    private void Button_Clicked(object sender, EventArgs e)
    {
        //called to user not focus input
        inputan_cari_dokter_temp.Unfocus();
    }
    //hide keyboard after user input search
    private async void input_cari_poli_Unfocused(object sender, FocusEventArgs e)
    {
        // Runs whenever the search Entry loses focus, including after Button_Clicked.
        await inputan_cari_dokter_temp.HideKeyboardAsync(CancellationToken.None);
    }

    //clicked event triggered for click jadwal doctorby selected
    private void Previewdetaildokter(object sender, TappedEventArgs e)
    {
        // Searches the full cache rather than the filtered list, so a tap still resolves while a
        // search is active.
        var finditems = _listDokter.FirstOrDefault(x => x.iddokter == ((Frame)sender).ClassId);
        if (finditems != null)
        {
            NavigationPageHandler.PushNavigationPage(new Detaildokterpage { _dokter = finditems }, null);
        }
    }
}
