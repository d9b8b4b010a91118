/*
 * A MAUI page that sets the status bar color each time it appears, and whose tap handlers each
 * create a new destination page and push it onto the navigation stack.
 */
using Microsoft.Maui.Graphics;
using QuaneTor.Pages;
using QuaneTor.Helpers;
using QuaneTor.Models;

namespace QuaneTor.Pages;

public partial class FullMenuUtama : ContentPage
{
	public FullMenuUtama()
	{
		InitializeComponent();
        // Handling Appearing rather than coloring once in the constructor reapplies the color
        // whenever this page shows again after a pushed page is popped.
        this.Appearing += FullMenuUtama_Appearing;
	}

    private void FullMenuUtama_Appearing(object sender, EventArgs e)
    {
        StatusbarHelpers.StatusbarColor(this, General.Hex_biru, true);
    }

    private void Navigasiantreanloket(object sender, Microsoft.Maui.Controls.TappedEventArgs e)
    {
        this.Navigation.PushAsync(new AntreanMainPage());
    }

    private void NavigasiPendaftaran(object sender, TappedEventArgs eventArgs)
    {
        // The flag is set in the object initializer, so it is already false when the page is
        // pushed.
        this.Navigation.PushAsync(new PilihJenisPembayaranPasienPage() { _istabBarVisible = false });
    }

    private void Navigasilistpoli(object sender, TappedEventArgs eventArgs)
    {
        this.Navigation.PushAsync(new Daftarpolidokterpage());
    }

    private void Navigasibedmonitoring(object sender, TappedEventArgs eventArgs)
    {
        this.Navigation.PushAsync(new Informasitempattidurpage());
    }

    private void Navigasipelaporan(object sender, TappedEventArgs eventArgs)
    {
        this.Navigation.PushAsync(new PilihJenisPelaporanPage());
    }
}
