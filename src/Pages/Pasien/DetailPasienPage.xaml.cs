/*
 * Code-behind for a MAUI page; constructing it only loads its XAML layout.
 */
namespace QuaneTor.Pages.Pasien;

public partial class DetailPasienPage : ContentPage
{
	public DetailPasienPage()
	{
		InitializeComponent();
	}
}
