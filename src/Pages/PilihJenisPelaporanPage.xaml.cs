using QuaneTor.Handlers;
using QuaneTor.Helpers;
using QuaneTor.Models;
using QuaneTor.Services;

namespace QuaneTor.Pages;

public partial class PilihJenisPelaporanPage : ContentPage
{
	/// <summary>
	/// Serves both the menu fetch when the page appears and the version check before each
	/// navigation.
	/// </summary>
	readonly ReservasiServices _client;
	/// <summary>
	/// Holds the fetched menu entries, so a tapped item can be looked up by its kodeMenu.
	/// </summary>
	List<DaftraPelaporanModels> _listopsipelaporan { get; set; }

	public PilihJenisPelaporanPage()
	{
		InitializeComponent();
		_client = new ReservasiServices();
		_listopsipelaporan = new List<DaftraPelaporanModels>();

		// Appearing fires every time the page is shown, so the menu is fetched again whenever the
		// user returns here.
		Appearing += PilihJenisPembayaranPasien_Appearing;
	}


	private void PilihJenisPembayaranPasien_Appearing(object sender, EventArgs e)
	{
		Loadingdatahelpers.LoadIndicatorEvent(AiSimpan, new List<object>() { head_navbar, layout_kaonten }, true);
		// When offline, the maintenance page is pushed and the return skips the status bar colour
		// and the menu fetch.
		if (!NetworkHelpers.NetworkCondition)
		{
			NavigationPageHandler.PushNavigationPage(new UnderMaintenancePage(), null);
			return;
		}
		StatusbarHelpers.StatusbarColor(this, General.Hex_abu_tua, true);
		LoadMenuPembayaranPasien();
	}

	private async void LoadMenuPembayaranPasien()
	{
		// Clearing the source before the await keeps the list from showing old entries while the
		// new request runs.
		listOpsi.ItemsSource = null;

		try
		{
			var jenisbayar = await _client.DaftarMenuPelaporan();

			if (jenisbayar != null)
			{
				listOpsi.ItemsSource = jenisbayar;

				_listopsipelaporan.AddRange(jenisbayar);

			}
		}
		catch (Exception ex)
		{
			await DisplayAlert("Error", ex.Message, "OK");
		}
		finally
		{
			// Runs whether the fetch filled the list, returned null or threw, so the loading
			// indicator is always switched off.
			Loadingdatahelpers.LoadIndicatorEvent(AiSimpan, new List<object>() { layout_kaonten }, false);
		}
	}

	private async void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
	{
		try
		{
			// Navigation only goes ahead when the version check on this page returns true.
			if(await _client.CekVersiAplikasi(this))
			{
			    if (sender is Frame interactedFrame)
			    {
			    	var parent = interactedFrame.Parent as StackLayout;
			    
			    	if (parent != null)
			    	{
			    		// Matches the ClassId of the frame's parent StackLayout against kodeMenu
			    		// and takes the first match. If nothing matches, the tap does nothing.
			    		var matchObject = _listopsipelaporan.FirstOrDefault(x => x.kodeMenu == parent.ClassId);
			    		if (matchObject != null)
			    		{
			    			NavigationPageHandler.PushNavigationPage(new HalamanPelaporanPage() { context = matchObject }, null);
			    		}
			    	}
			    }
			}

		}
		catch (Exception ex)
		{
			await DisplayAlert("Error", ex.Message, "OK");
		}
	}

	private void NavigasiPelaporan(object sender, EventArgs e)
	{
		// Expects a Button inside a VerticalStackLayout inside a Frame. It then reuses the tap
		// handler with null event args. Any other layout makes these casts throw.
		var parent = (sender as Button).Parent as VerticalStackLayout;
		var interactedFrame = (Frame)parent.Parent;

		TapGestureRecognizer_Tapped(interactedFrame, null);
	}


	private void layout_konten_Scrolled(object sender, ScrolledEventArgs e)
	{
		// For example, a ScrollY of 149 hides the navbar and a ScrollY of 150 shows it.
		head_navbar.IsVisible = e.ScrollY >= 150;
	}
}
