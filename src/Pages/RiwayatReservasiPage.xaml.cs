
/*
 * Page whose layout comes from its paired XAML markup, which is loaded when the page is
 * constructed.
 */
namespace QuaneTor.Pages;

public partial class RiwayatReservasiPage : ContentPage
{
	public RiwayatReservasiPage()
	{
		// Builds the XAML-declared controls, and named element fields stay null until this call
		// runs.
		InitializeComponent();
	}

    private void collectView_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        
    }

    private void collectRiwayat_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        
    }
}
