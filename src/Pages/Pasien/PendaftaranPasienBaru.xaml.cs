/*
 * Page code-behind; the constructor only loads the XAML-declared layout.
 */
using System.Diagnostics.Tracing;

namespace QuaneTor.Pages.Pasien;

public partial class PendaftaranPasienBaru : ContentPage
{
	public PendaftaranPasienBaru()
	{
		// Named XAML elements exist only after this call.
		InitializeComponent();
	}

}
