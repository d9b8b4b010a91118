/*
 * Runs a complaint-reporting page: the user accepts the terms listed from the bound context,
 * attaches files through the platform file picker, fills in a form, and submits it through
 * ReservasiServices. Each picked file is read into base64 and kept in _berkasPendukungfull, which
 * feeds the attachment list, the delete and preview handlers and the final payload. File-size
 * limits are fetched in the background on appearance and checked against each new file. The report
 * panel stays hidden until the agreement checkbox is ticked and the proceed button is pressed.
 */
using CommunityToolkit.Maui.Views;
using QuaneTor.Custom;
using QuaneTor.Helpers;
using QuaneTor.Models;
using QuaneTor.Services;
using Microsoft.Maui.Storage;
using System.IO;
using System.Text.RegularExpressions;

namespace QuaneTor.Pages;

public partial class HalamanPelaporanPage : ContentPage
{
	/// <summary>
	/// Attached files, each holding its base64 content, its full path and its file name; the delete
	/// and preview handlers look entries up by full path, while duplicate checks use the file name.
	/// </summary>
	public List<BerkasPendukungModelsFull> _berkasPendukungfull { get; set; } = new List<BerkasPendukungModelsFull>();

	/// <summary>
	/// Bound as the page's BindingContext on appearance; its warningMenu supplies the terms shown
	/// before reporting.
	/// </summary>
	public DaftraPelaporanModels context { get; set; } = new DaftraPelaporanModels();

	PreviewLoading poploading = new PreviewLoading();
	readonly ReservasiServices _services = new ReservasiServices();

	/// <summary>
	/// Size limits filled asynchronously on appearance and passed to ConvertBase64.IsFileSizeLarger
	/// for every newly picked file.
	/// </summary>
	private Dictionary<string, long> infoFileSize { get; set; }

	public List<PesanPelaporanModels> _termscondition { get; set; } = new List<PesanPelaporanModels>();

	public HalamanPelaporanPage()
	{
		InitializeComponent();
		// The report form starts hidden; only btn_proses_Clicked with the checkbox ticked reveals
		// it.
		panel_pelaporan.IsVisible = false;
		SiapkanTemplatePesan();
		// Attachment rows come from LoadDataTemplate, so the list is refreshed by resetting
		// ItemsSource rather than through change notifications.
		list_berkas.ItemTemplate = new DataTemplate(LoadDataTemplate);
		this.Appearing += HalamanPelaporanPage_Appearing;
    }

	/// <summary>
	/// This runs on every appearance; _termscondition is rebuilt from warningMenu each time, so a
	/// reappearing page lists each term once.
	/// </summary>
	private void HalamanPelaporanPage_Appearing(object? sender, EventArgs e)
	{
        this.BindingContext = context;        
        StatusbarHelpers.StatusbarColor(this, Models.General.Hex_abu_tua, true);
        try
        {
            if (context.warningMenu != null)
            {
                _termscondition.Clear();
                foreach (string item in context.warningMenu)
                {
                    if (!string.IsNullOrEmpty(item) && !string.IsNullOrWhiteSpace(item))
                    {
                        _termscondition.Add(new PesanPelaporanModels()
                        {
                            isipesan = item.Trim()
                        });
                    }
                }
                // Task.Run does not block the appearance, so a file picked before this completes
                // is checked against whatever infoFileSize holds at that moment.
                daftarinformasi.ItemsSource = _termscondition;
                Task.Run(async () =>
                {
                    infoFileSize = await _services.GetMaxFileSizeInfo();
                });
            }
            this.IsEnabled = true;
        }        
        catch (Exception)
        {           
        }
    }

    private async Task<bool> InitializeStoragePermission()
    {
        bool hasil = true;
        try
        {
            // On any non-Android platform hasil is false, and nothing later sets it back to true,
            // so the picker never opens there.
            if (DeviceInfo.Platform != DevicePlatform.Android)
            {
                hasil = false;
            }
            // Android 13 (API 33) and later use the Media permission; older versions request
            // StorageRead instead.
            if (OperatingSystem.IsAndroidVersionAtLeast(33))
            {
                var status = await Permissions.CheckStatusAsync<Permissions.Media>();
                if (status != PermissionStatus.Granted)
                {
                    var tel = await Permissions.RequestAsync<Permissions.Media>();
                    if (tel != PermissionStatus.Granted)
                    {
                        await DisplayAlert("Warning", "Aplikasi tidak mendapatkan akses ke perangkat anda", "OK");
                        hasil = false;
                    }
                }
            }
            else
            {
                var status = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
                if (status != PermissionStatus.Granted)
                {
                    var tel = await Permissions.RequestAsync<Permissions.StorageRead>();
                    if (tel != PermissionStatus.Granted)
                    {
                        await DisplayAlert("Warning", "Aplikasi tidak mendapatkan akses ke perangkat anda", "OK");
                        hasil = false;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", ex.Message, "OK");
        }

        // An exception is only reported as an alert, so the result keeps whatever hasil held when
        // it was thrown.
        return await Task.FromResult(hasil);
    }

    private async void btn_proses_Clicked(object sender, EventArgs e)
	{
		if (cbox_acc.IsChecked == true)
		{
			frame_persetujuan.IsVisible = false;
            panel_pelaporan.IsVisible = true;
        }
        else
        {
			await DisplayAlert("Warning", "Harap beri tanda ceklis pada kotak menyetujui terlebih dahulu untuk dapat melanjutkan", "OK");
			frame_persetujuan.IsVisible = true;
            panel_pelaporan.IsVisible = false;
        }
	}

	private void SetujuChecked(object sender, TappedEventArgs eventArgs)
	{
        // Tapping the label area toggles the checkbox, giving a larger touch target than the box
        // alone.
        cbox_acc.IsChecked = !cbox_acc.IsChecked;
	}

	private CancellationTokenSource cancelToken = new CancellationTokenSource();

	private async void OpenFilePicker(object sender, TappedEventArgs eventArgs)
	{
		try
		{
            if (await InitializeStoragePermission())
			{
				await PickMultipleFile();
            }
		}
		catch (Exception ex)
		{
            await DisplayAlert("Error", ex.Message, "OK");
		}
	}

    private async Task PickMultipleFile()
    {
        IEnumerable<FileResult> exec = await FilePicker.PickMultipleAsync();
        if (exec != null)
        {
            foreach (FileResult item in exec)
            {
                using Stream stream = await item.OpenReadAsync();
                ManageFileOpened(stream, item.FullPath);
            }
        }
    }

    private void ManageFileOpened(Stream stream, string fullPath)
	{
		try
		{
			string fName = Path.GetFileName(fullPath);
			// Files are deduplicated by name only, so two files with the same name from different
			// folders keep just the first one picked.
			if (!_berkasPendukungfull.Exists((BerkasPendukungModelsFull x) => x.filename == fName))
			{
				FileInfo fi = new FileInfo(fullPath);
				// A non-empty return is the message to show, so the file is rejected by throwing,
				// and the catch below turns that into an alert.
				string exec = ConvertBase64.IsFileSizeLarger(fullPath, infoFileSize);
				if (!string.IsNullOrEmpty(exec))
                {
					throw new Exception(exec);
				}

                _berkasPendukungfull.Add(new BerkasPendukungModelsFull()
				{
					filenya = new FileBerkasPendukungModels()
					{
						berkas = ConvertBase64.ToBase64FromStream(stream),
						url = fullPath
					},
					filename = Path.GetFileName(fullPath)
				});

				ReloadItemPendukung();
			}
		}
		catch (Exception ex2)
		{
			// The alert is not awaited, so a second rejected file in the same pick can raise
			// another alert right away.
			DisplayAlert("Error", ex2.Message, "OK");
		}
	}

	private async void HapusBerkasSatuan(object sender, EventArgs e)
	{
		try
		{
			string idtarget = (sender as ImageButton)!.ClassId;
			if (idtarget!=null && await DisplayAlert("Warning?", "Anda yakin untuk menghapus berkas pendukung ini?", "Ya", "Tidak"))
			{
                // ClassId of the tapped delete button is matched against each entry's stored full
                // path.
                BerkasPendukungModelsFull? item = _berkasPendukungfull?.FirstOrDefault((BerkasPendukungModelsFull x) => x.filenya.url == idtarget);
                if (item != null)
				{
                    _berkasPendukungfull?.Remove(item);
				}
				// The list is reloaded even when no entry matched, which keeps the view in step
				// with the collection.
				ReloadItemPendukung();
			}
		}
		catch (Exception ex)
		{
			await DisplayAlert("Error", ex.Message, "OK");
		}
	}

	private void ReloadItemPendukung()
	{
		// Clearing first forces the control to rebind, because assigning the same List instance
		// again would not refresh the rows.
		list_berkas.ItemsSource = null;
		list_berkas.ItemsSource = _berkasPendukungfull;
	}

	private async void UploadDanSimpan(object sender, EventArgs e)
	{
		try
		{

			// Checks run in order and stop at the first failure, so only one warning appears per
			// tap.
			if (!_berkasPendukungfull.Any())
			{
				await DisplayAlert("Warning", "Harap lampirkan Berkas Endukung lanjutkan!", "OK");
			}
			else if (string.IsNullOrEmpty(input_nama.Text.ToString().Trim()))
			{
				await DisplayAlert("Warning", "Isi Nama Anda untuk dilanjutkan", "OK");
			}
			else if (string.IsNullOrEmpty(input_alamat.Text.ToString().Trim()))
			{
				await DisplayAlert("Warning", "Isi Alamat Anda untuk dilanjutkan", "OK");
			}
			else if (string.IsNullOrEmpty(input_telepon.Text.ToString().Trim()))
			{
				await DisplayAlert("Warning", "Isi No Telepon Anda untuk dilanjutkan", "OK");
			}
			else if (string.IsNullOrEmpty(input_email.Text.ToString().Trim()))
			{
				await DisplayAlert("Warning", "Isi Email Anda untuk dilanjutkan", "OK");
			}
			else if (string.IsNullOrEmpty(input_pekerjaan.Text.ToString().Trim()))
			{
				await DisplayAlert("Warning", "Isi Pekerjaan Anda untuk dilanjutkan", "OK");
			}
			else if (string.IsNullOrEmpty(input_terlapor.Text!))
			{
				await DisplayAlert("Warning", "Isi Nama Terlapor untuk dilanjutkan", "OK");
			}
			else if (string.IsNullOrEmpty(input_kronologi.Text))
			{
				await DisplayAlert("Warning", "Isi Kronologi Kejadian untuk dilanjutkan", "OK");
			}
            else if (!Regex.IsMatch(input_email.Text, @"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,3})+)$"))
            {
				await DisplayAlert("Warning", "Email bermasalah", "OK");
            }
			else
			{
				Task.Run(delegate
				{
					poploading.IsOpen = true;
				});
				dynamic spek = new
				{
					nama = input_nama.Text.Trim(),
					alamat = input_alamat.Text.Trim(),
					noTelp = input_telepon.Text.Trim(),
					email = input_email.Text.Trim(),
					pekerjaan = input_pekerjaan.Text.Trim(),
					namaTerlapor = input_terlapor.Text.Trim(),
					kronologi = input_kronologi.Text.Trim(),
					berkasPendukung = _berkasPendukungfull.Any() ? _berkasPendukungfull.Select(u => new { berkas = u.filenya.berkas }) : null
				};
				if (!await _services.simpanPengaduan(spek))
				{
					// A false service result is turned into an exception so the catch shows the
					// network message and the page stays open for a retry.
					throw new Exception("Cek jaringan atau coba post ulang lagi!");
				}
				await DisplayAlert("Info", "Pelaporan Pengaduan berhasil ditambahkan, proses memerlukan waktu untuk diproses", "OK");
				// The page is popped only after a confirmed save and after the user dismisses the
				// info alert.
				await Global.NavigationPage.PopAsync();
			}
		}
		catch (Exception ex)
		{
			await DisplayAlert("Error", ex.Message, "OK");
		}
		finally
		{
			// Runs after success, validation warnings and errors alike, hiding the loading popup
			// and re-enabling the page.
			Task.Run(delegate
			{
				poploading.IsOpen = false;
				IsEnabled = true;
			});
		}
	}

	private async void OpenPreviewFileUploaded(object sender, TappedEventArgs e)
	{
		try
		{
			// The tapped Frame's Grid holds the row's delete button, whose ClassId carries the
			// full path used to find the attachment.
			ImageButton img = ((sender as Frame)!.Content as Grid)!.Children.OfType<ImageButton>().FirstOrDefault();
			if (img != null)
			{
				BerkasPendukungModelsFull itemTarget = _berkasPendukungfull.FirstOrDefault((BerkasPendukungModelsFull x) => x.filenya.url == img.ClassId);
				if (itemTarget != null)
				{
					// The page stays disabled while the preview popup is open and is re-enabled
					// here only when the popup returns true.
					IsEnabled = false;
					if ((bool)(await this.ShowPopupAsync(new PreviewBerkasPendukung(itemTarget)))!)
					{
						IsEnabled = true;
					}
				}
			}
		}
		catch (Exception ex2)
		{
			await DisplayAlert("Error", ex2.Message, "OK");
		}
	}
}
