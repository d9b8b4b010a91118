/*
 * Confirms a patient registration and sends it to ReservasiServices. The constructor copies the
 * patient held in DataPasienHelpers.DataPasienTemp, plus the guarantor name from
 * KelompokPasienModels, into data_kirim, which is the form's binding context. The user picks a
 * room in a bottom sheet and enters an email. Daftar validates both, checks the network and
 * registers the patient. The returned booking code then drives a chain: KirimBuktiReservasi sends
 * the proof, and GenerateUrl fetches a link, stores it in GenerateURIOutput.OutputURI and opens
 * it. The loading popup is closed wherever that chain stops.
 */
using CommunityToolkit.Maui.Core.Platform;
using CommunityToolkit.Maui.Views;
using QuaneTor.Custom;
using QuaneTor.Helpers;
using QuaneTor.Models;
using QuaneTor.Services;
using The49.Maui.BottomSheet;

namespace QuaneTor.Pages;

public partial class KonfirmasiPendaftaranPage : ContentPage
{
    /// <summary>
    /// Single service instance used for registration, sending the proof and generating the proof
    /// link.
    /// </summary>
    private readonly ReservasiServices _client;
    public string? perusahaanpenjamin { get; set; }
    /// <summary>
    /// Supplies the menu name shown as the page subtitle each time the page appears.
    /// </summary>
    private PembayaranPasienModels jenisPasien { get; set; }
    private List<RuanganModels> listRuangan { get; set; } = new List<RuanganModels>();
    /// <summary>
    /// Created by InitializeItem and filled by BindingDataSource, so the constructor must call them
    /// in that order or the field assignments dereference null.
    /// </summary>
    private CheckRegistrasiOutput2 data_kirim { get; set; }
    /// <summary>
    /// Empty until a registration returns a booking code; KirimBuktiReservasi and GenerateUrl both
    /// read it afterwards.
    /// </summary>
    private string _kodeBooking { get; set; } = "";
    private Entry inputan_email { get; set; } = new Entry();

    /// <summary>
    /// Replaced with a new PencarianRuangan each time the room search opens; isBottomSheetOpened
    /// tells the back button whether to dismiss it.
    /// </summary>
    private BottomSheet bottomSheet = new BottomSheet();
    private bool isBottomSheetOpened { get; set; } = false;
    public KonfirmasiPendaftaranPage(string _perusahaanpenjamin, PembayaranPasienModels _kelompokpasien)
    {
        InitializeComponent();
        _client = new ReservasiServices();
        Appearing += KonfirmasiPendaftaranPage_Appearing;
        perusahaanpenjamin = _perusahaanpenjamin;
        jenisPasien = _kelompokpasien;
        InitializeItem();
        BindingDataSource();
    }

    private void KonfirmasiPendaftaranPage_Appearing(object? sender, EventArgs e)
    {
        // Runs on every appearance, so the status bar colour and subtitle are reapplied when the
        // user returns from another page.
        StatusbarHelpers.StatusbarColor(this, Models.General.Hex_abu_tua, true);
        thumbnail.SubTitlePage = $"Pasien {DataPasienHelpers.CapitalizeFirstChar(jenisPasien.namaMenu.Trim())}";
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning true cancels the default back action; the async work is dispatched because
        // this override cannot await.
        Dispatcher.Dispatch(async () =>
        {
            if (isBottomSheetOpened is true)
                await bottomSheet.DismissAsync(true);
            else
                await Navigation.PopAsync();
        });
        return true;
    }

    private void InitializeItem()
    {
        data_kirim = new CheckRegistrasiOutput2();
    }

    private void BindingDataSource()
    {
        data_kirim.noRm = DataPasienHelpers.DataPasienTemp.noRm;
        data_kirim.noTelp = DataPasienHelpers.DataPasienTemp.noTelp;
        data_kirim.namaPasien = DataPasienHelpers.DataPasienTemp.namaPasien;
        data_kirim.alamat = DataPasienHelpers.DataPasienTemp.alamat;
        data_kirim.tglLahir = DataPasienHelpers.DataPasienTemp.tglLahir;
        data_kirim.isRujukan = DataPasienHelpers.DataPasienTemp.isRujukan;
        data_kirim.asalRujukan = DataPasienHelpers.DataPasienTemp.asalRujukan;
        data_kirim.noKunjungan = DataPasienHelpers.DataPasienTemp.noKunjungan;
        data_kirim.kelas = DataPasienHelpers.DataPasienTemp.kelas;
        data_kirim.tglKunjungan = DataPasienHelpers.DataPasienTemp.tglKunjungan;
        data_kirim.ruanganRujukan = DataPasienHelpers.DataPasienTemp.ruanganRujukan;
        data_kirim.kodeRuanganRujukan = DataPasienHelpers.DataPasienTemp.kodeRuanganRujukan;
        data_kirim.noKartu = DataPasienHelpers.DataPasienTemp.noKartu;
        data_kirim.send2MobileJKN = DataPasienHelpers.DataPasienTemp.send2MobileJKN;
        data_kirim.namapenjamin = KelompokPasienModels.namaPerusahaan;

        // Lowercased and trimmed before comparing, so " Umum " matches "umum".
        var namapenjaminVtime = data_kirim.namapenjamin.ToLower().Trim();

        // For any non-"umum" guarantor the card field shown is the constructor's
        // perusahaanpenjamin, replacing the card number copied from DataPasienTemp.
        if (namapenjaminVtime != "umum")
        {
            stackNonUmum.IsVisible = true;
            data_kirim.noKartu = perusahaanpenjamin;
        }

        // The label depends on the name: "Badan Usaha X" contains "usaha" and gets "Nama
        // Perusahaan", while any other non-umum name gets "Nomor Kartu BPJS".
        if (namapenjaminVtime == "umum")
        {
            data_kirim.namapenjamin = "UMUM / BAYAR SENDIRI";
        }
        else if (namapenjaminVtime.Contains("usaha") == true)
        {
            TbTitleNoKartuNamaPenjamin.Text = "Nama Perusahaan";
        }
        else
        {
            TbTitleNoKartuNamaPenjamin.Text = "Nomor Kartu BPJS";
        }
        // Assigned only after every field is set, so the form binds to complete data.
        frmkonten.BindingContext = data_kirim;
    }

    /// <summary>
    /// Returns the first failing message, checking email before room; an empty string means the
    /// form is valid.
    /// </summary>
    private string IsValid()
    {
        string E = "";
        if (string.IsNullOrEmpty(ConvertBase64.TextOutlineEntry(TbEmail)))
        {
            E = "Masukan Email yang anda miliki";
            return E;
        }
        // Text and ClassId are set only in BottomSheet_Dismissed, so an empty Text means no room
        // has been chosen.
        if (string.IsNullOrEmpty(tbNamaRuangan.Text))
        {
            E = "Pilih Ruangan yang akan dituju";
            return E;
        }
        return E;
    }

    private async void BtnSimpan_Clicked(object? sender, EventArgs e)
    {
        // Disables the page and shows the loader first; validation failures are thrown so the
        // catch closes the loader and shows the message.
        animasi(true);
        try
        {
            string E = IsValid();
            if (!string.IsNullOrEmpty(E))
            {
                throw new Exception(E);
            }
            if (!Services.NetworkHelpers.NetworkCondition)
            {
                animasi(false);
                await DisplayAlert("Warning", "Periksa Koneksi Internet Anda", "OK");
                return;
            }
            _ = KelompokPasienModels.kdKelompokPasien;
            string kelompokPasienfromnamaperusahaan = KelompokPasienModels.kdKelompokPasien;
            // Phone and service detail are sent empty; kdRuangan is the room code stored in
            // ClassId by the room picker.
            RegistrasiPasienModels dataParam = new RegistrasiPasienModels
            {
                noRm = DataPasienHelpers.DataPasienTemp.noRm,
                noTelp = "",
                email = ConvertBase64.TextOutlineEntry(TbEmail),
                namaPasien = DataPasienHelpers.DataPasienTemp.namaPasien,
                alamat = DataPasienHelpers.DataPasienTemp.alamat,
                tglPemeriksaan = ConvertBase64.DateOutlineEntry(DpTglPeriksa),
                kdDetailJenisJasaPelayanan = "",
                kdRuangan = tbNamaRuangan.ClassId,
                kdKelompokPasien = kelompokPasienfromnamaperusahaan
            };
            RegistrasiOutput rO = await _client.RegistrasiPasien(dataParam);
            // A null result closes the loader without any message.
            if (rO != null)
            {
                _kodeBooking = rO.kodeBooking;
                // Fire-and-forget: the sheet send, URL generation and loader close continue after
                // this handler returns.
                KirimBuktiReservasi();
            }
            else
            {
                animasi(false);
            }
        }
        catch (Exception ex)
        {
            animasi(false);
            await DisplayAlert("Error", ex.Message, "OK");
        }
    }
    private PreviewLoading poploading { get; set; }
    /// <summary>
    /// Toggles IsEnabled to block input while loading; poploading keeps the latest popup so a false
    /// call can close it, and ?. skips the close when none was opened.
    /// </summary>
    private void animasi(bool condition)
    {
        IsEnabled = !condition;
        if (condition)
        {
            poploading = new PreviewLoading
            {
                Text = "Mohon menunggu",
                BackgroundColor = Colors.Transparent,
                TitleColor = Colors.White,
                LoadingColor = Colors.White
            };
            this.ShowPopup(poploading);
        }
        else
        {
            poploading?.Close();
        }
    }
    private async void PreviewBuktiReservasi()
    {
        // Opens whatever link GenerateUrl last stored in GenerateURIOutput.OutputURI.
        await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(GenerateURIOutput.OutputURI);
    }
    private void BtnTampilkanBuktiPendaftaran_Clicked(object? sender, EventArgs e)
    {
        PreviewBuktiReservasi();
    }
    private async void KirimBuktiReservasi()
    {
        try
        {
            string result = await _client.KirimBuktiReservasi(_kodeBooking);
            // An empty result leaves the result buttons hidden and Daftar enabled, and closes the
            // loader.
            if (!string.IsNullOrEmpty(result))
            {
                await DisplayAlert("Info", result, "OK");
                // After a successful send the result buttons appear, and Daftar and SpDetail are
                // disabled so the same form cannot be submitted again.
                BtnTampilkanBuktiPendaftaran.IsVisible = true;
                btn_utama.IsVisible = true;
                BtnSimpan.IsEnabled = false;
                SpDetail.IsEnabled = false;
                // GenerateUrl is async void and not awaited; its finally block closes the loader
                // on this path.
                GenerateUrl();
            }
            else
            {
                animasi(false);
            }
        }
        catch (Exception ex)
        {
            animasi(false);
            await DisplayAlert("Error", ex.Message, "OK");
        }
    }

    private async void GenerateUrl()
    {
        try
        {
            // Combines the configured server name with the booking code from the registration.
            GenerateURLInput dataParam = new GenerateURLInput
            {
                serverName = App.SQLiteServer.ServerName,
                kodeBooking = _kodeBooking
            };

            string result = await _client.GenerateUrlBuktiReservasi(dataParam);

            // An empty link skips the preview, but the finally block still closes the loader.
            if (!string.IsNullOrEmpty(result))
            {
                GenerateURIOutput.OutputURI = result;
                PreviewBuktiReservasi();
            }
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", ex.Message, "OK");
        }
        finally
        {
            animasi(false);
        }
    }

    private async void TbEmail_Unfocused(object? sender, FocusEventArgs e)
    {
        if (sender != null)
        {
            // The unfocused sender is the outlined Grid; the helper gets the Entry inside it so
            // its keyboard can be hidden.
            this.inputan_email = ConvertBase64.EntryOutlineObject(sender as Grid);
            await inputan_email.HideKeyboardAsync(default);
        }
    }

    /// <summary>
    /// Method ini digunakan untuk membuka halaman BottomSheet
    /// </summary>
    private async void BukaPencarianRuangan(object? sender, TappedEventArgs e)
    {
        // A fresh sheet is created each time; removing the handler before adding it keeps
        // Dismissed attached exactly once to that instance.
        bottomSheet = new PencarianRuangan();
        bottomSheet.Dismissed -= BottomSheet_Dismissed;
        bottomSheet.Dismissed += BottomSheet_Dismissed;
        isBottomSheetOpened = true;
        await bottomSheet.ShowAsync(true);
    }

    private void BottomSheet_Dismissed(object? sender, DismissOrigin e)
    {
        // The selection is read from the static PencarianRuangan.ruanganSelected, and it applies
        // only when it has a room code, so closing without a choice keeps the previous room.
        if (PencarianRuangan.ruanganSelected != null && !string.IsNullOrEmpty(PencarianRuangan.ruanganSelected.kdRuangan))
        {
            tbNamaRuangan.Text = PencarianRuangan.ruanganSelected.namaRuangan;
            tbNamaRuangan.ClassId = PencarianRuangan.ruanganSelected.kdRuangan;
        }
        //Menghilangakn Keyboard
        Platforms.Android.KeyboardHelper.HideKeyboard();
        // Cleared so that the next back press navigates away instead of dismissing the sheet.
        isBottomSheetOpened = false;
    }

    private void NavigasiRoot(object? sender, EventArgs e)
    {
        // Returns to the root page without awaiting the navigation.
        Navigation.PopToRootAsync();
    }
}
