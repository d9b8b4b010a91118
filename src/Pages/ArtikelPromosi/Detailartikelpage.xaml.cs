/*
 * Shows one health article: the constructor stores the given article and sets the title, and each
 * time the page appears the image, title, date, header color and HTML body are filled in behind a
 * loading indicator. The category check picks the end date and blue for "promosi", otherwise the
 * start date and green.
 */
using QuaneTor.Helpers;
using QuaneTor.Models;

namespace QuaneTor.Pages.ArtikelPromosi;

public partial class Detailartikelpage : ContentPage
{
    public Detailartikelpage(ArtikelKesehatan tempdata)
	{
		InitializeComponent();
		current_artikel = tempdata;
		Title = current_artikel.judul;
		// Subscribing here reloads the content on every appearance, not just the first.
		Appearing += Detailartikelpage_Appearing;
	}
    private void Detailartikelpage_Appearing(object? sender, EventArgs e)
    {
		LoadDetailArtikel();
	}

	private ArtikelKesehatan current_artikel { get; set; } = new ArtikelKesehatan();

    private async void LoadDetailArtikel()
	{
		Loadingdatahelpers.LoadIndicatorEvent(loading_konten, [layout_konten], true);
		try
		{
			if(current_artikel is ArtikelKesehatan)
			{
				current_artikel = current_artikel;
				thumbnail.GambarLatar = ValidasiInput.ValidateBindingValue(current_artikel.link_foto);
				judul.Text = ValidasiInput.ValidateBindingValue(current_artikel.judul);
				head_navbar.JudulHalaman = ValidasiInput.ValidateBindingValue(current_artikel.judul);
				if (!ValidasiInput.CompareOrdinalString(current_artikel.kategori, "promosi"))
				{
					frame_tgl_akhir.IsVisible = false;
					tgl_awal.Text = ValidasiInput.ValidateBindingValue(current_artikel.awal_aktif_id);
					StatusbarHelpers.StatusbarColor(this, General.Hex_hijau, true);
					head_navbar.WarnaBackground = General.Hex_hijau;
				}
				else
				{
					frame_tgl_akhir.IsVisible = true;
					tgl_akhir.Text = ValidasiInput.ValidateBindingValue(current_artikel.akhir_aktif_id);
					StatusbarHelpers.StatusbarColor(this, General.Hex_biru, true);
					head_navbar.WarnaBackground = General.Hex_biru;
				}

				// The stored detail passes through the Base64 HTML helper before the WebView
				// renders it.
				string html = ValidasiInput.ValidateHtmlEncodeBase64ToString(current_artikel.detail);
				HtmlWebViewSource hwvs = new()
				{
					Html = html
				};
				konten.Source = hwvs;
			}
		}
		catch (Exception er)
		{
			await DisplayAlert("Error", er.Message, "OK");
		}
		finally
		{
			// Running in finally hides the indicator even after an error alert.
			Loadingdatahelpers.LoadIndicatorEvent(loading_konten, [layout_konten], false);
		}
	}

    private void layout_konten_Scrolled(object sender, ScrolledEventArgs e)
    {
        // Header shows from 150 onward: ScrollY 149 hides it, 150 shows it.
        head_navbar.IsVisible = e.ScrollY >= 150;
    }
}
