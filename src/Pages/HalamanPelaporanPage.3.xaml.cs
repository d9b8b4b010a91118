/*
 * Handles the complaint form's send action: it checks the required fields, then submits the
 * report, uploads the supporting files and asks for a confirmation email, each step running only
 * after the previous one succeeded. The result page is built from a model that starts as a failure
 * message and is rewritten as steps succeed. Once submission starts, the finally block closes the
 * loading popup, opens the result page and sets the send button's state.
 */
using CommunityToolkit.Maui.Views;
using QuaneTor.Custom;
using QuaneTor.Helpers;
using QuaneTor.Models;
using QuaneTor.Services;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Media;
using Microsoft.Maui.Networking;
using System.Text.Json;

namespace QuaneTor.Pages;

public partial class HalamanPelaporanPage : ContentPage
{
	private async void Button_Clicked_kirim_laporan(object? sender, EventArgs e)
	{
		// The popup is created here but only shown inside the try block, after every check has
		// passed.
		poploading = new PreviewLoading()
		{
			Text = "Loading " + Environment.NewLine + " menyimpan formulir aduan"
		};
		// Each failed check below returns before the try block, so the finally block only runs
		// when this is still true.
		var isNotified = true;
		if (string.IsNullOrEmpty(input_email.Text) || string.IsNullOrWhiteSpace(input_email.Text))
		{
			isNotified = false;
			await DisplayAlert("Warning", "Email tidak boleh kosong", "OK");
			return;
		}
		if (string.IsNullOrEmpty(input_alamat.Text) || string.IsNullOrWhiteSpace(input_alamat.Text))
		{
			isNotified = false;
			await DisplayAlert("Warning", "Alamat tidak boleh kosong", "OK");
			return;
		}
		if (string.IsNullOrEmpty(input_telepon.Text) || string.IsNullOrWhiteSpace(input_telepon.Text))
		{
			isNotified = false;
			await DisplayAlert("Warning", "No telepon tidak boleh kosong", "OK");
			return;
		}
		if (string.IsNullOrEmpty(input_terlapor.Text) || string.IsNullOrWhiteSpace(input_terlapor.Text))
		{
			isNotified = false;
			await DisplayAlert("Warning", "Nama terlapor tidak boleh kosong", "OK");
			return;
		}
		if (string.IsNullOrEmpty(input_kronologi.Text) || string.IsNullOrWhiteSpace(input_kronologi.Text))
		{
			isNotified = false; 
			await DisplayAlert("Warning", "Kronologi laporan kejadian tidak boleh kosong", "OK");
			return;
		}
		if (!ValidasiInput.EmailValidasi(input_email.Text))
		{
			isNotified = false;
			await DisplayAlert("Warning", "Email yang anda masukkan tidak valid", "OK");
			return;
		}

		// Only an existing but empty attachment list blocks sending; a null list passes this
		// check.
		if (_berkasPendukungfull != null && _berkasPendukungfull.Count == 0)
		{
			await DisplayAlert("Warning", "Wajib melampirkan minimal 1 berkas pendukung sebagai bukti", "OK");
			return;
		}
		IsEnabled = false;
		var _mailserver = input_email.Text.Split('@')[1];
		// Defaults describe a failed send; the success branches below overwrite these fields, so
		// any early exit or exception shows this failure text.
		NotifikasiPageModels models = new NotifikasiPageModels()
		{
			messageTitle = "Laporan Gagal Dikirim",
			detailMessage = "Periksa kembali internet anda dan coba lagi",
			isSuccess = false,
			mailServer = input_email.Text.Split('@')[1].ToString()
		};
		var showbutton = false;
		try
		{
			Microsoft.Maui.Controls.Application.Current?.MainPage?.ShowPopup(poploading);
			// Device details are serialized as a JSON array of strings into the report's device
			// field.
			string[] device = new string[]
			{
				   $"{DeviceInfo.Idiom}",
				   DeviceInfo.Manufacturer ?? "",
				   DeviceInfo.Model ?? "",
				   DeviceInfo.VersionString ?? "",
				   $"{ DeviceInfo.Platform}",
					$"{DeviceType.Physical}"
			};
			var pelaporanmodels = new PelaporanZiModels
			{
				jenislaporan = context.namaMenu.Trim(),
				namapelapor = !string.IsNullOrEmpty(input_nama.Text) || !string.IsNullOrWhiteSpace(input_nama.Text) ? input_nama.Text : "",
				alamat = input_alamat.Text,
				telepon = input_telepon.Text,
				email = input_email.Text,
				namaterlapor = input_terlapor.Text,
				pengaduan = input_kronologi.Text,
				devicepelapor = JsonSerializer.Serialize(device),
				ippelapor = "",
				macpelapor = "",
				networkpelapor = JsonSerializer.Serialize(Connectivity.Current.ConnectionProfiles.ToList()),
				statusakhir = "0",
				latpelapor = "0",
				longpelapor = "0",
				pekerjaan = !string.IsNullOrEmpty(input_pekerjaan.Text) || !string.IsNullOrWhiteSpace(input_pekerjaan.Text) ? input_pekerjaan.Text : "",
			};
			if (pelaporanmodels != null)
			{
				// A non-empty code means the server accepted the report; the same code then links
				// the uploaded files and the email to it.
				var _kodelaporan = await _services.KirimLaporanZi(pelaporanmodels);
				if (!string.IsNullOrEmpty(_kodelaporan))
				{
					// Set as soon as the report exists, so the send button stays disabled
					// afterwards even if the upload or email step fails.
					showbutton = true;
					poploading.Text = "Loading " + Environment.NewLine + " menyimpan dokumen pendukung";
					var _sendberkas = await _services.UploadDokumenZi(_berkasPendukungfull, _kodelaporan);
					if (_sendberkas)
					{
							models.messageTitle = "Laporan Berhasil Diterima";
							models.detailMessage = "Nomor laporan anda: " +
								_kodelaporan + Environment.NewLine +
								 "Harap cek email anda secara berkala untuk melihat perkembangan laporan anda";
						models.isSuccess = true;
						poploading.Text = "Loading " + Environment.NewLine + " mengirim ke email anda";
						var sendemailstatus = await _services.KirimEmailLaporanZi(_kodelaporan);
						if (sendemailstatus)
						{
							models.detailMessage += Environment.NewLine + Environment.NewLine + "Laporan berhasil dikirim ke email anda";
							// Opens the sender's mail domain in a browser only after the email
							// step reports success.
							await Microsoft.Maui.ApplicationModel.Launcher.Default.TryOpenAsync("https://" + _mailserver);
						}
					}
				}
			}
		}
		catch (Exception ex)
		{
			await DisplayAlert("Error", ex.Message, "OK");
		}
		finally
		{
			if (isNotified)
			{
				poploading.Close();
				await Navigation.PushModalAsync(new NotifikasiPage(models));
				// Keeps the button off once a report code was issued and re-enables it otherwise
				// so the user can retry.
				if (showbutton)
				{
					btn_kirim_laporan.IsEnabled = false;
				}
				else
				{
					btn_kirim_laporan.IsEnabled = true;
				}
			}
			else
			{
				btn_kirim_laporan.IsEnabled = true;
			}
			IsEnabled = true;
		}
	}
}
