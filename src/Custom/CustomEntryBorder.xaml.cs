/*
 * Code-behind for a page whose layout comes from markup loaded by InitializeComponent.
 */
namespace QuaneTor.Custom;

public partial class CustomEntryBorder : ContentPage
{
	public CustomEntryBorder()
	{
		InitializeComponent();
	}
}
