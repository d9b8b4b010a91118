/*
 * Collects a returning patient's record number (or referral number for JKN), birth date and, for
 * IKS, an insurer name, then asks ReservasiServices for the patient's data and moves on to the
 * confirmation page. Appearing sets the page up from jenisPasien, whose kodeMenu picks the extra
 * field and the validation rule used later through _jenisPasien. The check button runs field
 * validation, then the date check, then the lookup, all behind a loading popup that is closed in
 * finally. The insurer search shares hasSelectedPenjamin between the text, focus, tap and list
 * handlers: once a company is picked, opening and refetching stop until the text is edited.
 */
using CommunityToolkit.Maui.Core.Platform;
using CommunityToolkit.Maui.Views;

using QuaneTor.Custom;
using QuaneTor.Handlers;
using QuaneTor.Helpers;
using QuaneTor.Models;
using QuaneTor.Services;
using System.Net.Http.Json;
using Font = Microsoft.Maui.Font;

namespace QuaneTor.Pages;

public partial class CekPasienPage : ContentPage
{
    /// <summary>
    /// Read by TitleCondition on every Appearing, so it must be assigned before the page is shown;
    /// its kodeMenu picks the IKS or JKN setup, and it is passed on to the confirmation page.
    /// </summary>
    public PembayaranPasienModels jenisPasien { get; set; }
    private ReservasiServices? _client { get; set; }
    /// <summary>
    /// The arrow label shows one of these two glyphs, and FocusCariAsuransiTapped reads which one
    /// is showing to decide whether to open or close the insurer list.
    /// </summary>
    private string arrow_up = "\ue0a0";
    private string arrow_down = "\ue0a1";
    /// <summary>
    /// Starts as a detached Entry and is replaced by the Entry found inside TbNamaPerusahaan, whose
    /// keyboard is hidden after a company is picked.
    /// </summary>
    private Entry? inputan_nama_penjamin { get; set; } = new Entry();

    /// <summary>
    /// Copy of jenisPasien.kodeMenu set by TitleCondition; ValidasiInput checks it for the JKN and
    /// IKS rules.
    /// </summary>
    string _jenisPasien = "";

    public CekPasienPage()
    {
        InitializeComponent();
        // All setup runs on Appearing, so it repeats each time the page comes back into view.
        Appearing += CekPasien_Appearing;

    }

    private async void CekPasien_Appearing(object? sender, EventArgs e)
    {
        // The page stays hidden until setup finishes; with no network it stays hidden and the
        // maintenance page is pushed instead.
        this.IsVisible = false;
        if (NetworkHelpers.NetworkCondition)
        {

            _client = new ReservasiServices();
            StatusbarHelpers.StatusbarColor(this, Models.General.Hex_abu_tua, true);
            TanggalanOutput.DaftarBulan(dtBulanLahir);
            TitleCondition();
            label_arrow.Text = arrow_down;
            InitializePerusahaanChanged();
            this.IsVisible = true;
        }
        else
        {
            NavigationPageHandler.PushNavigationPage(new UnderMaintenancePage());
        }
    }
    private void InitializePerusahaanChanged()
    {
        // Looks through the direct children of the outline entry for a Frame holding an Entry and
        // wires that Entry's events.
        foreach (var element in TbNamaPerusahaan.Children.ToList())
        {
            if (element is Frame frameElement)
            {
                if (frameElement.Content is Entry entry)
                {
                    inputan_nama_penjamin = entry;
                    // Removing before adding keeps one subscription each, since Appearing can run
                    // this more than once.
                    inputan_nama_penjamin.TextChanged -= TbNamaPerusahaan_TextChanged;
                    inputan_nama_penjamin.TextChanged += TbNamaPerusahaan_TextChanged;
                    // The OutlineEntry grid itself never takes focus, so the entry's focus is
                    // handed on to the same handler that opens the insurer list.
                    inputan_nama_penjamin.Focused -= TbNamaPerusahaanOnFocus;
                    inputan_nama_penjamin.Focused += TbNamaPerusahaanOnFocus;
                }
            }
        }
    }
    /// <summary>
    /// Returns the first problem found as a user message, or an empty string when the input passes;
    /// BtnCek_Clicked throws any message as an exception.
    /// </summary>
    string ValidasiInput()
    {
        string hasil = "";

        if (string.IsNullOrEmpty(TbNoCM.TextOutlineEntry()))
            hasil = "Masukan Nomor Kartu Berobat Anda";
        else if (string.IsNullOrEmpty(TxtTahunLahir.TextOutlineEntry()))
            hasil = "Masukan Tahun Lahir anda";
        else if (dtBulanLahir.SelectedItem == null)
            hasil = "Masukan Bulan Lahir anda";
        else if (string.IsNullOrEmpty(TxtTanggalLahir.TextOutlineEntry()))
            hasil = "Masukan Tanggal Lahir anda";
        // These checks run only when no field is missing, so the first missing-field message is
        // kept and TbNoCM is never empty here.
        else if (_jenisPasien == "JKN")
        {
            // A referral number shorter than 12 characters is rejected, e.g. 11 characters gives
            // the BPJS message.
            if (TbNoCM.TextOutlineEntry().Length < 12)
            {
                if (TbNoCM.TextOutlineEntry().Length < 12)
                {
                    hasil = "Nomor rujukan bpjs tidak sesuai";
                }
            }
        }
        else if (_jenisPasien == "IKS")
        {
            // IKS patients must name their insurer, which becomes the first argument to the
            // confirmation page.
            if (string.IsNullOrEmpty(TbNamaPerusahaan.TextOutlineEntry()))
            { hasil = "Nama perusahaan asuransi tidak boleh kosong"; }
        }

        return hasil;
    }
    PreviewLoading? poploading { get; set; }
    /// <summary>
    /// Keeps the popup in poploading so BtnCek_Clicked can close it in its finally block.
    /// </summary>
    void aiRun()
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

    private void DtBulanLahir_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Stores the chosen month in the shared TanggalanOutput.BulanSelected and reveals the
        // month label.
        if (dtBulanLahir.SelectedItem is TanggalanOutput tanggalan)
        {
            TanggalanOutput.BulanSelected = tanggalan.Bulan.ToString();
            label_bulan.IsVisible = true;
        }
    }

    /// <summary>
    /// Returns false only when the server rejects the date; the server is asked only when
    /// TanggalanOutput.MaxDate returns false.
    /// </summary>
    private async Task<bool> CekTanggal()
    {
        bool hasil = true;
        if (!TanggalanOutput.MaxDate(TxtTahunLahir.TextOutlineEntry(), dtBulanLahir.SelectedIndex.ToString(), TxtTanggalLahir.TextOutlineEntry()))
        {
            // The picker index is zero-based, so one is added: index 1 with year 1990 and day 5
            // gives 1990-2-5.
            string strTglLahir = $"{TxtTahunLahir.TextOutlineEntry()}-{dtBulanLahir.SelectedIndex + 1}-{TxtTanggalLahir.TextOutlineEntry()}";
            string value = await _client!.CekFormatInputTanggal(strTglLahir);
            if (value != "OK")
            {
                await DisplayAlert("Peringatan", value, "OK");
                hasil = false;
            }
        }
        return await Task.FromResult(hasil);
    }
    /// <summary>
    /// Validation, date check and lookup run in that order; any failure, including a validation
    /// message, is thrown and shown as an Error alert by the catch.
    /// </summary>
    private async void BtnCek_Clicked(object sender, EventArgs e)
    {
        aiRun();
        string noCm = TbNoCM.TextOutlineEntry();
        string noTelp = "";
        // The page is disabled while the request is in flight and re-enabled in finally, whatever
        // the outcome.
        this.IsEnabled = false;
        try
        {
            if (!NetworkHelpers.NetworkCondition) throw new Exception("Periksa Koneksi Internet Anda");

            string checkInput = ValidasiInput();
            if (!string.IsNullOrEmpty(checkInput)) throw new Exception(checkInput);
            if (await CekTanggal())
            {
                // Day and month are turned into strings by TanggalanOutput and parsed back into a
                // DateTime so the date is sent as yyyy-MM-dd.
                string day = TanggalanOutput.ConvertDayIntToString(TxtTanggalLahir.TextOutlineEntry());
                string month = TanggalanOutput.ConvertMonthIntToString(dtBulanLahir.SelectedIndex + 1);
                string year = TxtTahunLahir.TextOutlineEntry();
                string tgl_lahir = Convert.ToDateTime($"{year}-{month}-{day}").Date.ToString("yyyy-MM-dd");

                // The result is kept in DataPasienHelpers.DataPasienTemp; a null result leaves the
                // user on this page with no message.
                DataPasienHelpers.DataPasienTemp = await _client!.CekDataPasien(new CheckRegistrasiInput
                {
                    noRm = noCm,
                    noTelp = noTelp,
                    tglLahir = tgl_lahir,
                    isPasienPascaRanap = 0,
                    kdRuanganRanap = ""
                });
                if (DataPasienHelpers.DataPasienTemp != null)
                {
                    // A referral patient is confirmed with the card number from the result, any
                    // other with the insurer name typed here.
                    NavigationPageHandler.PushNavigationPage(new KonfirmasiPendaftaranPage(DataPasienHelpers.DataPasienTemp.isRujukan ? DataPasienHelpers.DataPasienTemp.noKartu : TbNamaPerusahaan.TextOutlineEntry(), jenisPasien));
                }
            }
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", ex.Message, "OK");
        }
        finally
        {
            poploading.Close();
            this.IsEnabled = true;
        }
    }

    void TitleCondition()
    {
        // When the menu name matches "pasien", it is lowercased and the "pasien " prefix removed
        // so the subtitle does not repeat it; e.g. "Pasien Umum" becomes "umum" before "Pasien "
        // is prepended again.
        if (Helpers.ValidasiInput.CompareOrdinalString(jenisPasien.namaMenu, "pasien"))
        {
            jenisPasien.namaMenu = jenisPasien.namaMenu.ToLower().Replace("pasien ", "");
        }
        thumbnail.SubTitlePage = "Pasien " + DataPasienHelpers.CapitalizeFirstChar(jenisPasien.namaMenu.Trim());

        // IKS shows the insurer panel; JKN turns the first field into a text field for the
        // referral number. Other codes keep the default layout.
        switch (jenisPasien.kodeMenu)
        {
            case "IKS":
                panelPenjaminPasien.IsVisible = true;
                break;
            case "JKN":
                TbNoCM.PlaceholderEntry = "Masukkan Nomor Rujukan Anda";
                TbNoCM.KeyboardTypeEntry = Keyboard.Text;
                break;
        }
        _jenisPasien = jenisPasien.kodeMenu;
    }

    private void TbNamaPerusahaan_TextChanged(object? sender, TextChangedEventArgs e)
    {
        try
        {
            // Editing the field away from the picked company lets the list be fetched and opened
            // again.
            if (e.NewTextValue != OutputJaminanPeserta.NamaPerusahaan) hasSelectedPenjamin = false;
            // The list is fetched only once the text has at least three characters.
            if (e.NewTextValue.Length > 2)
            {
                PenjaminPasien(e.NewTextValue);
            }
        }
        catch (Exception ex)
        {
            IsArrowDownView();
            DisplayAlert("Error", ex.Message, "OK");
        }
    }

    /// <summary>
    /// Fetches the full insurer list on every call and filters it locally by Param; a non-empty
    /// match opens the list with those items.
    /// </summary>
    public async void PenjaminPasien(string Param)
    {
        // Once a company is picked, fetching and filtering stop until the field is edited to other
        // text (TbNamaPerusahaan_TextChanged).
        if (hasSelectedPenjamin) return;

        try
        {
            var result = await _client!.PenjaminKelompokPasien();
            if (result is null)
            {
                IsArrowDownView();
            }

            var filter = result?.Where(x => Helpers.ValidasiInput.CompareOrdinalString(x.namaPenjamin, Param)).ToList();
            // An empty or null result closes the list and stops the spinner that IsArrowUpView
            // started.
            if (filter != null && filter.Count() > 0)
            {
                IsArrowUpView();
                LoadingAsuransiRun(false);
                lstPenjamin.ItemsSource = filter;
            }
            else
            {
                IsArrowDownView();
            }
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", ex.Message, "OK");
        }
    }

    private void FocusCariAsuransiTapped(object sender, TappedEventArgs e)
    {
        if (label_arrow.Text == arrow_down)
        {
            IsArrowUpView();
        }
        else
        {
            IsArrowDownView();
        }
    }

    /// <summary>
    /// Set only after a company is picked from the list; while true, IsArrowUpView and
    /// PenjaminPasien do nothing and IsArrowDownView only unfocuses the field.
    /// </summary>
    bool hasSelectedPenjamin { get; set; }
    /// <summary>
    /// Opens the list with the spinner running; PenjaminPasien stops the spinner when matches
    /// arrive.
    /// </summary>
    void IsArrowUpView()
    {
        if (hasSelectedPenjamin) return;
        LoadingAsuransiRun(true);
        label_arrow.Text = arrow_up;
        lstPenjamin.IsVisible = true;
        TbNamaPerusahaan.Focus();
    }

    void IsArrowDownView()
    {
        if (!hasSelectedPenjamin)
        {
            LoadingAsuransiRun(false);
            label_arrow.Text = arrow_down;
            lstPenjamin.IsVisible = false;
        }
        else { TbNamaPerusahaan.Unfocus(); }
    }

    private async void lstPenjamin_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        // The flag is cleared first so that a failed pick leaves the list free to open again.
        hasSelectedPenjamin = false;
        try
        {
            if (sender is ListView lstPenjamin && lstPenjamin.SelectedItem is PenjaminPasienOutput itemPenjamin)
            {
                // The name is stored before the field is filled, so any TextChanged raised by
                // filling it sees matching text and does not clear the flag.
                OutputJaminanPeserta.NamaPerusahaan = itemPenjamin.namaPenjamin;
                TbNamaPerusahaan.SetValueOutlineEntry(OutputJaminanPeserta.NamaPerusahaan);

                hasSelectedPenjamin = true;

            }
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", ex.Message, "OK");
        }
        finally
        {
            // Whether or not a company was picked, the field loses focus and the list and keyboard
            // are hidden.
            TbNamaPerusahaan.Unfocus();
            lstPenjamin.IsVisible = false;
            await inputan_nama_penjamin!.HideKeyboardAsync();
        }
    }

    /// <summary>
    /// Gaining focus opens the list and fetches it with an empty filter; losing focus closes it.
    /// </summary>
    private void TbNamaPerusahaanOnFocus(object sender, FocusEventArgs eventArgs)
    {
        if (eventArgs.IsFocused)
        {
            IsArrowUpView();
            PenjaminPasien("");
        }
        else
        {
            IsArrowDownView();
        }
    }

    /// <summary>
    /// The spinner's running and visible states always change together.
    /// </summary>
    void LoadingAsuransiRun(bool condition)
    {
        loading_asuransi.IsRunning = condition;
        loading_asuransi.IsVisible = condition;
    }

    /// <summary>
    /// The top navbar appears once the content is scrolled 150 units or more, e.g. hidden at 149,
    /// shown at 150.
    /// </summary>
    private void layout_konten_Scrolled(object sender, ScrolledEventArgs e)
    {
        head_navbar.IsVisible = e.ScrollY >= 150;
    }
}
