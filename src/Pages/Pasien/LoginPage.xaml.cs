/*
 * Content page whose constructor just loads its XAML-defined layout.
 */
namespace QuaneTor.Pages.Pasien;

public partial class LoginPage : ContentPage
{
	public LoginPage()
	{
		InitializeComponent();
	}
}
