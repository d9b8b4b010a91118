/*
 * Code-behind for a page that only loads its XAML layout.
 */
namespace QuaneTor.Pages;

public partial class RiwayatBerobatPage : ContentPage
{
	public RiwayatBerobatPage()
	{
		InitializeComponent();
	}
}
