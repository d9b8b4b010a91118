/*
 * Code-behind for a MAUI page; constructing it only loads its XAML layout.
 */
namespace QuaneTor.Pages;

public partial class UnderMaintenancePage : ContentPage
{
	public UnderMaintenancePage()
	{
		InitializeComponent();
	}
}
