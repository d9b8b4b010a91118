/*
 * A content view whose tap and button handlers share one helper that pushes a new
 * PilihJenisPembayaranPasienPage.
 */
using QuaneTor.Handlers;
using QuaneTor.Pages;

namespace QuaneTor.Custom;

public partial class FramePendaftaran : ContentView
{
	public FramePendaftaran()
	{
		InitializeComponent();
	}

    private void PendaftaranPasienTapped(object sender, TappedEventArgs e)
    {
        PindahHalaman();
    }

    private void Button_Clicked(object sender, EventArgs e)
    {
        PindahHalaman();
    }

    private void PindahHalaman()
    {
        // The object initializer sets _istabBarVisible to false before the page is handed to
        // PushNavigationPage.
        NavigationPageHandler.PushNavigationPage(new PilihJenisPembayaranPasienPage { _istabBarVisible = false }, null);
    }
}
