/*
 * A content view whose tap gesture and button both call one helper, so either input opens the same
 * page.
 */
using QuaneTor.Handlers;
using QuaneTor.Pages;

namespace QuaneTor.Custom;

public partial class FrameLaporPelanggaran : ContentView
{
	public FrameLaporPelanggaran()
	{
		InitializeComponent();
	}

    /// <summary>
    /// A new page instance is built on every call, so repeated taps each push a separate page.
    /// </summary>
    private void PindahHalaman()
    {
        NavigationPageHandler.PushNavigationPage(new PilihJenisPelaporanPage(), null);
    }

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        PindahHalaman();
    }

    private void Button_Clicked(object sender, EventArgs e)
    {
        PindahHalaman();
    }
}
