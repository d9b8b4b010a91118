/*
 * Shows a page with a supplied message and opens a supplied store link in the system browser when
 * a tap or click handler fires; the status bar colour is set whenever the page appears.
 */
using QuaneTor.Helpers;

namespace QuaneTor.Pages;

public partial class UpdateAppPage : ContentPage
{
	string urlappinstore { get; set; }

    public UpdateAppPage(string _informasi,string _urlstore)
	{
		InitializeComponent();

        lbtitle.Text = _informasi;
        urlappinstore = _urlstore;

        // Appearing fires on each display, so the status bar colour is reapplied after returning
        // to this page.
        this.Appearing += UpdateAppPage_Appearing;
	}

    private void UpdateAppPage_Appearing(object? sender, EventArgs e)
    {
       StatusbarHelpers.StatusbarColor(this, Models.General.Hex_putih);
    }

    async void TapForUpdate(object sender, TappedEventArgs e)
    {
        await UpdateAplikasi();
    }

    async Task UpdateAplikasi ()
    {
        // new Uri throws UriFormatException when the stored string is not an absolute URI.
        var urlappforupdate = new Uri(urlappinstore);
        await Browser.OpenAsync(urlappforupdate);
    }

    async void UpdateAplikasiClick(object sender, EventArgs e)
    {
        await UpdateAplikasi();
    }

}
