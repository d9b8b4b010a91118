/*
 * Shows headline information and a list of patient payment options, reloading both each time the
 * page appears, once a network check and an app-version check pass. The loaded options are kept in
 * a private list so a tapped frame can be matched back to its model by menu code. The match is
 * written to the static KelompokPasienModels fields and handed to CekPasienPage before navigation.
 */
using QuaneTor.Handlers;
using QuaneTor.Helpers;
using QuaneTor.Models;
using QuaneTor.Services;

namespace QuaneTor.Pages;

public partial class PilihJenisPembayaranPasienPage : ContentPage
{
	readonly ReservasiServices _client;
	private List<PembayaranPasienModels> _listopsipembayaran { get; set; }
	public bool _istabBarVisible { get; set; } = true;
	public PilihJenisPembayaranPasienPage()
	{
		InitializeComponent();

		StatusbarHelpers.StatusbarColor(this, General.Hex_abu_tua, true);

		_client = new ReservasiServices();

		_listopsipembayaran = new();

		Appearing += PilihJenisPembayaranPasien_Appearing;
	}

	private async void PilihJenisPembayaranPasien_Appearing(object sender, EventArgs e)
	{
		// The flag is public so a caller can set it before the page appears; when it is true, the
		// header thumbnail also switches to its taller layout without a bordered back button.
		Shell.SetTabBarIsVisible(this, _istabBarVisible);
		Loadingdatahelpers.LoadIndicatorEvent(loading, new() { layout_konten_utama }, true);

		if (!NetworkHelpers.NetworkCondition)
		{
			NavigationPageHandler.PushNavigationPage(new UnderMaintenancePage(), null);
			return;
		}

		// Nothing else loads unless this check returns true.
		bool cekupdateaplikasi = await _client.CekVersiAplikasi(this);
		if (cekupdateaplikasi)
		{
			if (_istabBarVisible)
			{
				thumbnail.HeightRequest = 120;
                thumbnail.IsBackButtonBordered = false;
				thumbnail.IsBackButtonBorderless = false;
            }

            try
			{
				await LoadPetunjukPendaftaran();
				await LoadMenuPembayaranPasien();
			}
			catch (Exception ex)
			{
			 	await DisplayAlert("Error", ex.Message, "OK");
			}
			finally
			{
				// This runs whether the loads finish or one throws, so the indicator is hidden in
				// both cases.
				Loadingdatahelpers.LoadIndicatorEvent(loading, new() { layout_konten_utama }, false);
			}
		}
	}

	private async Task LoadPetunjukPendaftaran()
	{
		try
		{
			var licensi = await _client.InformasiHeadline();

			if (licensi != null)
			{
				listinformasi.ItemsSource = licensi;
			}
		}
		catch (Exception ex)
		{
			await DisplayAlert("Error", ex.Message, "OK");
		}
	}

	private async Task LoadMenuPembayaranPasien()
	{
		// Cleared first so that a null or failed fetch leaves the list empty instead of showing
		// the previous options.
		listOpsi.ItemsSource = null;
		try
		{
			var result = await _client.DaftarMenuUtama();
			if (result != null)
			{
				listOpsi.ItemsSource = result;
				_listopsipembayaran.AddRange(result);
			}
		}
		catch (Exception ex)
		{
			await DisplayAlert("Error", ex.Message, "OK");
		}
	}

	private async void PilihPenjaminPasien(object sender, TappedEventArgs e)
	{
		try
		{
			if (sender is Frame frame)
			{
				if (!String.IsNullOrEmpty(frame.ClassId))
				{
					throw new Exception(frame.ClassId);
				}

				var layout = frame.Content as StackLayout;
				if (layout != null)
				{
					// The inner layout's ClassId holds the menu code; if nothing matches, the tap
					// does nothing.
					var result = _listopsipembayaran.FirstOrDefault(x => x.kodeMenu == layout.ClassId);
					if (result != null)
					{
						var berbayar = new CekPasienPage
						{
							jenisPasien = result
						};

						KelompokPasienModels.kdKelompokPasien = result.kdKelompokPasien;
						KelompokPasienModels.namaPerusahaan = result.namaMenu;

						NavigationPageHandler.PushNavigationPage(berbayar, null);
					}
				}
			}
		}
		catch (Exception ex)
		{
			await DisplayAlert("Error", ex.Message, "OK");
		}
	}

	private void CekDataPasienNavigate(object sender, EventArgs e)
	{
		// Walks up from the button to its enclosing frame so a button tap takes the same path as a
		// frame tap; the event args are never read there.
		if (sender is Button button && button.Parent is VerticalStackLayout vstack && vstack.Parent is Frame frame)
		{
			PilihPenjaminPasien(frame, null);
		}
	}

	private void layout_konten_Scrolled(object sender, ScrolledEventArgs e)
	{
		// The navbar is visible once the scroll offset reaches 150 and hidden below that.
		head_navbar.IsVisible = e.ScrollY >= 150;
	}
}
