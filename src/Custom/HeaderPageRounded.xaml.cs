/*
 * A content page whose whole layout comes from its XAML, loaded in the constructor.
 */
namespace QuaneTor.Custom {
	public partial class HeaderPageRounded : Microsoft.Maui.Controls.ContentPage {
		public HeaderPageRounded() {
			InitializeComponent();
		}
	}
}
