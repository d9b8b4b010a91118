/*
 * Shows a bottom sheet of category chips for the education list, the promotion list or both,
 * chosen by the ClassId of the page that opens it. Each list is fetched once and kept whole, and
 * up to eight chips are drawn from it, or all of them after "show more". Taps toggle entries in
 * the static kategoriselected list, which outlives the sheet. Every redraw goes through
 * BindingObjectKategori, which puts selected chips first. Typing in the search box refilters the
 * stored lists and redraws them, and Apply sets the static isApplyTapped flag before closing.
 */
using QuaneTor.Custom.Control;
using QuaneTor.Helpers;
using QuaneTor.Models;
using QuaneTor.Platforms.Android;
using QuaneTor.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using The49.Maui.BottomSheet;

namespace QuaneTor.Custom;

public partial class Filterkategoripage : BottomSheet
{
    /// <summary>
    /// Static, so it keeps its value after the sheet is dismissed and is not reset by a new
    /// instance.
    /// </summary>
    public static bool isApplyTapped { get; set; } = false;
    /// <summary>
    /// Static selection shared by every instance, so chips opened later show as selected again; an
    /// entry is matched by both target and id.
    /// </summary>
    public static List<KategoriberitapromkesModels> kategoriselected { get; set; } = new List<KategoriberitapromkesModels>();
    private ArikelPromosiServices _client { get; set; } = new ArikelPromosiServices();

    private Entry input_pencarian { get; set; } = new Entry();
    private ContentPage pageSource { get; set; } = new ContentPage();
    /// <summary>
    /// Cap on chips shown before "show more"; VisibleShowMore uses the literal 8, so the two must
    /// change together.
    /// </summary>
    private const int jmldatatampil = 8;

    private List<KategoriberitapromkesModels> list_kat_edukasi { get; set; } = new List<KategoriberitapromkesModels>();
    private List<KategoriberitapromkesModels> list_kat_promosi { get; set; } = new List<KategoriberitapromkesModels>();

    /// <summary>
    /// "promosi" loads only promotions and "edukasi" only education; any other ClassId, including
    /// null, loads both, and the search handler follows the same three cases.
    /// </summary>
    public Filterkategoripage(ContentPage pagex)
    {
        InitializeComponent();
        pageSource = pagex;
        // Loading and hooking up search are queued on the main thread because both touch the
        // page's controls.
        MainThread.BeginInvokeOnMainThread(() => {
            switch (pagex.ClassId)
            {
                case "promosi":
                    Loadkategoripromosi();
                    break;
                case "edukasi":
                    Loadkategoriedukasi();
                    break;
                default:
                    Loadkategoriedukasi();
                    Loadkategoripromosi();
                    break;
            }
            InitializePencarian();
        });
    }

    /// <summary>
    /// Finds the inner Entry by shape: a Frame child with ZIndex -1 whose Grid content has an Entry
    /// as its first child; if nothing matches, search text changes are never handled.
    /// </summary>
    private void InitializePencarian()
    {
        foreach (var child in input_cari_kategori.Children.ToList())
        {
            if (child is Frame frame)
            {
                if (frame != null)
                {
                    if (frame.ZIndex == -1)
                    {
                        if (frame.Content is Grid grid)
                        {
                            if (grid != null)
                            {
                                if (grid.FirstOrDefault() is Entry entryField)
                                {
                                    input_pencarian = entryField;
                                    // Removing before adding keeps the handler from being attached
                                    // twice if this runs again.
                                    input_pencarian.TextChanged -= input_cari_kategori_TextChanged;
                                    input_pencarian.TextChanged += input_cari_kategori_TextChanged;
                                }
                            }
                        }
                    }
                }

            }
        }
    }

    /// <summary>
    /// For example, 10 categories make the "show more" frame visible while only 8 chips are drawn;
    /// 8 or fewer hide it.
    /// </summary>
    private void VisibleShowMore(List<KategoriberitapromkesModels> data, Frame frx)
    {
        frx.IsVisible = data.Count > 8 ? true : false;
    }

    private async void Loadkategoriedukasi()
    {
        try
        {
            // The whole list is kept so that search and "show more" can redraw without fetching
            // again.
            list_kat_edukasi = await _client.Kategoriedukasi(0);
            VisibleShowMore(list_kat_edukasi, show_more_edu);
            BindingObjectKategori(list_kat_edukasi.Take(jmldatatampil).ToList(), layout_edukasi);
        }
        catch(Exception ex)
        {
            await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
        }
        finally
        {
            // Runs even after an error, so the section appears, with no chips if the fetch failed.
            main_edu.IsVisible = true;
        }
    }

    private async void Loadkategoripromosi()
    {
        try
        {
            list_kat_promosi = await _client.Kategoripromosi(0);
            VisibleShowMore(list_kat_promosi, show_more_promo);
            BindingObjectKategori(list_kat_promosi.Take(jmldatatampil).ToList(), layout_promosi);
        }
        catch (Exception ex)
        {
            await Application.Current?.MainPage?.DisplayAlert("Error", ex.Message, "OK");
        }
        finally
        {
            main_promo.IsVisible = true;
        }
    }

    /// <summary>
    /// Rebuilds the layout from scratch: chips are built in a scratch FlexLayout, previously
    /// selected ones are styled, and then they are moved into the real layout, selected first and
    /// unselected after, each group in list order. A null list simply empties the layout.
    /// </summary>
    private void BindingObjectKategori(List<KategoriberitapromkesModels> listitem, FlexLayout layout)
    {
        layout.Children.Clear();
        layout.Clear();

        var mylayout = new FlexLayout();

        if (listitem != null)
        {
            foreach (var item in listitem)
            {
                var chips = new Chipskategori()
                {
                    JsonTextContent = JsonSerializer.Serialize(item),
                    TextLabel = item.nama,
                };
                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += KategoriselectedTapped;
                chips.GestureRecognizers.Add(tapGesture);

                // Selection state comes from the static list and not from the old chips, so a
                // redraw or a new sheet restores it.
                var isChildSelected = kategoriselected.FirstOrDefault(x => x.target == item.target && x.id == item.id);
                if (isChildSelected != null)
                {
                    Kategorichipisselected(chips);
                }

                mylayout.Children.Add(chips);
            }

        }

        var selectedchild = mylayout.Children.OfType<Chipskategori>().ToList();
        foreach (var isselected in selectedchild)
        {
            // The DodgerBlue background set by Kategorichipisselected is the only marker used to
            // spot a selected chip, so changing that colour breaks the ordering.
            if (isselected.BackgroundColor == Colors.DodgerBlue)
            {
                layout.Children.Add(isselected);
                mylayout.Children.Remove(isselected);
            }
        }

        var unSelectedchild = mylayout.Children.OfType<Chipskategori>().ToList();
        foreach (var unSelected in unSelectedchild)
        {
            layout.Children.Add(unSelected);
        }
    }

    /// <summary>
    /// Expects the tapped Frame's ClassId to hold a JSON category. A tap on a chip already in the
    /// list removes it and restyles it as unselected, and otherwise the chip is added. The chip
    /// stays in place until the next redraw.
    /// </summary>
    private void KategoriselectedTapped(object sender, TappedEventArgs e)
    {
        if (sender is Frame frame)
        {
            if(!string.IsNullOrEmpty(frame.ClassId))
            {
                var data = JsonSerializer.Deserialize<KategoriberitapromkesModels>(frame.ClassId);
                if (data != null) 
                {
                    var isSelected = kategoriselected.FirstOrDefault(x => x.target == data.target && x.id == data.id);
                    if (isSelected != null)
                    {
                        kategoriselected.Remove(isSelected);
                        Kategorichipunselected(frame);
                    }
                    else
                    {
                        kategoriselected.Add(data);
                        Kategorichipisselected(frame);
                    }
                }
            }
            // Hides the keyboard on any Frame tap, even when ClassId is empty.
            KeyboardHelper.HideKeyboard();
        }
    }

    private void Kategorichipisselected(Frame item)
    {
        item.BackgroundColor = Colors.DodgerBlue;
        if (item.Content is Label label)
        {
            label.TextColor = Colors.White;
        }
    }

    /// <summary>
    /// Reverses Kategorichipisselected, which drops the chip out of the selected group on the next
    /// redraw.
    /// </summary>
    private void Kategorichipunselected(Frame item)
    {
        item.BackgroundColor = Colors.Transparent;
        if (item.Content is Label label)
        {
            label.TextColor = Colors.DodgerBlue;
        }
    }


    /// <summary>
    /// Filters the full stored lists rather than the chips on screen, so a match beyond the first
    /// eight can appear; results are still capped at eight. Any exception is swallowed and leaves
    /// the chips as they were.
    /// </summary>
    private void input_cari_kategori_TextChanged(object sender, TextChangedEventArgs e)
    {
        var inputan = e.NewTextValue;
        try
        {
            switch (pageSource.ClassId)
            {
                case "promosi":
                    BindingObjectKategori(list_kat_promosi.Where(x=> ValidasiInput.CompareOrdinalString(x.nama, inputan)).Take(jmldatatampil).ToList(), layout_promosi);
                    break;
                case "edukasi":
                    BindingObjectKategori(list_kat_edukasi.Where(x => ValidasiInput.CompareOrdinalString(x.nama, inputan)).Take(jmldatatampil).ToList(), layout_edukasi);
                    break;
                default:
                    BindingObjectKategori(list_kat_promosi.Where(x => ValidasiInput.CompareOrdinalString(x.nama, inputan)).Take(jmldatatampil).ToList(), layout_promosi);
                    BindingObjectKategori(list_kat_edukasi.Where(x => ValidasiInput.CompareOrdinalString(x.nama, inputan)).Take(jmldatatampil).ToList(), layout_edukasi);
                    break;
            }
        }
        catch (Exception)
        {
        }
    }

    private void ApplyFiltertapped(object sender, EventArgs e)
    {
        // With a null or empty ClassId on the source page, the button does nothing and the flag
        // stays unchanged.
        if (!string.IsNullOrEmpty(pageSource.ClassId))
        {
            isApplyTapped = true;
            DismissAsync();
        }
    }

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        if (sender is Frame frame)
        {
            if(frame.Content is Label label)
            {
                // ">>" in the label means the list is collapsed, so the tap expands it to the full
                // list, and the text flips so that the next tap collapses it back to eight.
                if(label.Text.Contains(">>"))
                {
                    label.Text = "<< Lihat sedikit";
                    // The label's ClassId picks the section: "edu" means education, and any other
                    // value means promotions.
                    if(label.ClassId == "edu")
                    {
                        BindingObjectKategori(list_kat_edukasi, layout_edukasi);
                    }
                    else
                    {
                        BindingObjectKategori(list_kat_promosi, layout_promosi);
                    }
                }
                else
                {
                    label.Text = "Lihat lainnya >>";
                    if (label.ClassId == "edu")
                    {
                        BindingObjectKategori(list_kat_edukasi.Take(jmldatatampil).ToList(), layout_edukasi);
                    }
                    else
                    {
                        BindingObjectKategori(list_kat_promosi.Take(jmldatatampil).ToList(), layout_promosi);
                    }
                }
            }
        }
    }
}
