/*
 * Code-behind for a CommunityToolkit popup; the constructor loads its XAML-defined layout through
 * InitializeComponent.
 */
using CommunityToolkit.Maui.Views;

namespace QuaneTor.Custom.Control;

public partial class PopupPicker : Popup
{
	public PopupPicker()
	{
		InitializeComponent();
	}

    private void collView_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {

    }
}
