using System.Diagnostics;
using Microsoft.Maui.Controls;
using PhoneHost;
using QuaneTor.Models;
using QuaneTor.Pages;
using QuaneTor.Services;
using QuaneTor.StubServer;
using Xunit;

namespace QuaneTor.Tests;

/// <summary>J11-J13, J16, J17: registration (payment type, patient check, confirm and book), the update page, offline.</summary>
[Collection(AppCollection.Name)]
public sealed class PendaftaranTests(AppFixture app)
{
    const string NoKartu = "Masukan nomor kartu berobat disini";
    const string NoRujukan = "Masukkan Nomor Rujukan Anda";
    const string CariPoli = "Ketik Untuk Mencari Poliklinik";

    Phone P => app.Phone;
    Store S => app.Store;

    /// <summary>J11: the Pendaftaran tab and the Beranda tile pass the version check and show the announcements
    /// and payment options; an option with a warning only shows it; another opens CekPasienPage with its payer group kept.</summary>
    [Fact]
    public void J11_payment_type_page_shows_options_a_warning_stops_a_choice_opens_the_patient_check()
    {
        var screen = OpenPendaftaran();
        foreach (var p in S.Seed.pengumuman)
            Assert.Contains(p.isiPengumuman, screen);
        Assert.Contains("Bpjs Kesehatan", screen);

        P.Home(print: false);
        P.Tap("Pendaftaran", print: false); // the tile on Beranda
        Assert.IsType<PilihJenisPembayaranPasienPage>(P.TopPage);
        WaitFor(() => P.Screen().Contains("Asuransi Perusahaan"), "the payment options");

        P.Tap("Pasien Tni Polri", print: false);
        Assert.Equal($"Error: {S.Seed.menuPembayaran.Single(m => m.kodeMenu == "TNI").warningMenu} [OK]", AlertAndOk());
        Assert.IsType<PilihJenisPembayaranPasienPage>(P.TopPage);

        P.Tap("Asuransi Perusahaan", print: false);
        var cek = Assert.IsType<CekPasienPage>(P.TopPage);
        Assert.Equal("IKS", P.OnUi(() => cek.jenisPasien.kodeMenu));
        Assert.Equal("3", KelompokPasienModels.kdKelompokPasien);
        Assert.Equal("Asuransi Perusahaan", KelompokPasienModels.namaPerusahaan.Trim());
    }

    /// <summary>J11: the announcements frame fills its list, on the UI thread.</summary>
    [Fact]
    public void J11_the_announcements_frame_fills_its_list_on_the_UI_thread()
    {
        var onUi = new List<bool>();
        var list = P.OnUi(() =>
        {
            var col = new QuaneTor.Custom.FrameInformasi().FindByName<CollectionView>("colInfo");
            col.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(ItemsView.ItemsSource)) lock (onUi) onUi.Add(P.Ui.IsCurrent); };
            return col;
        });
        WaitFor(() => P.OnUi(() => list.ItemsSource) is List<PengumumanModels>, "the announcements");
        Assert.Equal(S.Seed.pengumuman.Where(p => p.tipePesan < 90).Select(p => p.isiPengumuman),
            P.OnUi(() => ((List<PengumumanModels>)list.ItemsSource).Select(p => p.isiPengumuman).ToList()));
        lock (onUi) Assert.All(onUi, Assert.True);
    }

    /// <summary>J12: the month picker, the loading popup, the IKS insurer list (focus, filter, choice), the server's
    /// message for an unknown patient, and a known patient opening KonfirmasiPendaftaranPage.</summary>
    [Fact]
    public void J12_patient_check_with_insurer_search_opens_the_confirmation()
    {
        OpenPendaftaran();
        P.Tap("Asuransi Perusahaan", print: false);
        var cek = Assert.IsType<CekPasienPage>(P.TopPage);
        var months = P.OnUi(() => ((Picker)cek.FindByName("dtBulanLahir")).Items.ToList());
        Assert.Equal(ConvertBase64.Bulan, months);

        FillPatient(NoKartu, "00999999", "5", "Maret", "1990");
        P.Tap("box_entry#4", print: false); // focusing the company entry opens the full insurer list
        WaitFor(() => S.Seed.penjamin.All(p => P.Screen().Contains(p.namaPenjamin)), "the insurer list");
        P.Type("Nama Perusahaan Penjamin", "mandiri", print: false);
        WaitFor(() => P.Screen() is var s && s.Contains("PT Mandiri Inhealth") && !s.Contains("PT Admedika"), "the insurer list to filter");
        P.Select("PT Mandiri Inhealth", print: false);
        Assert.Equal("PT Mandiri Inhealth", P.OnUi(() => ((Grid)cek.FindByName("TbNamaPerusahaan")).TextOutlineEntry()));

        P.Tap("Cek Data Pasien", print: false);
        Assert.Contains("-- popup PreviewLoading --", P.Screen());
        Assert.Equal("Error: Data pasien dengan nomor rekam medis 00999999 tidak ditemukan [OK]", AlertAndOk());
        Assert.DoesNotContain("PreviewLoading", P.Screen());

        P.Type(NoKartu, "00123457", print: false);
        P.Tap("Cek Data Pasien", print: false);
        Top<KonfirmasiPendaftaranPage>();
        var screen = P.Screen();
        Assert.Contains("Nama Perusahaan\n  PT Mandiri Inhealth", screen.ReplaceLineEndings("\n"));
        Assert.Contains("Siti Aminah", screen);
        Assert.DoesNotContain("PreviewLoading", screen);
    }

    /// <summary>J12: after a company was picked, editing the field searches again and another company can be chosen.</summary>
    [Fact]
    public void Another_company_can_be_chosen_after_one_was_picked()
    {
        OpenPendaftaran();
        P.Tap("Asuransi Perusahaan", print: false);
        var cek = Assert.IsType<CekPasienPage>(P.TopPage);
        P.Type("Nama Perusahaan Penjamin", "mandiri", print: false);
        WaitFor(() => P.Screen().Contains("PT Mandiri Inhealth"), "the insurer list");
        P.Select("PT Mandiri Inhealth", print: false);

        P.Type("Nama Perusahaan Penjamin", "admedika", print: false);
        WaitFor(() => P.Screen() is var s && s.Contains("PT Admedika") && !s.Contains("PT Mandiri Inhealth"), "the insurer list to open again");
        P.Select("PT Admedika", print: false);
        Assert.Equal("PT Admedika", P.OnUi(() => ((Grid)cek.FindByName("TbNamaPerusahaan")).TextOutlineEntry()));
    }

    /// <summary>J13: e-mail then room are required; the room sheet searches and fills the room; the back button
    /// closes the sheet first; Daftar books, e-mails the proof, shows the proof buttons and opens the proof.</summary>
    [Fact]
    public void J13_confirm_and_book_through_the_room_sheet()
    {
        var page = ToKonfirmasi("Umum", NoKartu, "00123457");
        var screen = P.Screen().ReplaceLineEndings("\n");
        Assert.Contains("Jenis Pembayaran\n  UMUM / BAYAR SENDIRI", screen);
        Assert.DoesNotContain("Nomor Kartu BPJS", screen);

        P.Tap("Daftar", print: false);
        Assert.Equal("Error: Masukan Email yang anda miliki [OK]", AlertAndOk());
        P.Type("Email", "j13@example.com", print: false);
        P.Tap("Daftar", print: false);
        Assert.Equal("Error: Pilih Ruangan yang akan dituju [OK]", AlertAndOk());

        OpenRoomSheet();
        P.Type(CariPoli, "gigi", print: false);
        WaitFor(() => P.Screen() is var s && s.Contains("Poli Gigi") && !s.Contains("Poli Mata"), "the search to filter the rooms");
        P.Select("Poli Gigi", print: false);
        screen = P.Screen();
        Assert.DoesNotContain("sheet PencarianRuangan", screen);
        Assert.Contains("Poli Gigi", screen);

        OpenRoomSheet();
        P.Back(print: false); // closes the sheet, stays on the page
        Assert.DoesNotContain("sheet PencarianRuangan", P.Screen());
        Assert.Same(page, P.TopPage);

        var opened = P.Opened.Count;
        P.Tap("Daftar", print: false);
        Assert.Equal("Info: Bukti pendaftaran telah dikirim ke email j13@example.com [OK]", AlertAndOk());
        var booking = S.Bookings.Last();
        Assert.Equal(("00123457", "j13@example.com", "P04", "1"), (booking.noRm, booking.email, booking.kdRuangan, booking.kdKelompokPasien));
        Assert.Contains(S.Emails, e => e.kepada == "j13@example.com" && e.isi.Contains(booking.kodeBooking));
        var proof = $"{app.ServerAddress}bukti/{booking.kodeBooking}";
        WaitFor(() => P.Opened.Count > opened, "the proof to open");
        Assert.Equal([proof], P.Opened.Skip(opened));
        screen = P.Screen();
        Assert.Contains("[Daftar] (disabled)", screen);
        Assert.Contains("[Halaman Utama]", screen);
        P.Tap("Bukti Pendaftaran", print: false);
        Assert.Equal([proof, proof], P.Opened.Skip(opened));

        P.Back(print: false);
        Assert.IsType<CekPasienPage>(P.TopPage);
    }

    /// <summary>J13 when the server fails a step of Daftar (answered here by a stand-in server): an empty
    /// booking answer, a failed proof e-mail or a failed proof link closes the loader, re-enables the
    /// page and shows the error, without crashing the app.</summary>
    [Theory]
    [InlineData("Registrasi")]
    [InlineData("Email", "Error: Gagal mengirim email [OK]")]
    [InlineData("GenerateURI", "Info: Bukti terkirim [OK]", "Error: Gagal membuat tautan [OK]")]
    public void A_failed_booking_step_closes_the_loader_and_shows_the_error(string failing, params string[] alerts)
    {
        var page = ToKonfirmasi("Umum", NoKartu, "00123457");
        P.Type("Email", "gagal@example.com", print: false);
        OpenRoomSheet();
        P.Select("Poli Gigi", print: false);
        var crashes = P.Crashes.Count;

        using var api = new LocalApi(url =>
        {
            var step = url.Segments.Last();
            return (200, (step, step == failing) switch
            {
                ("Registrasi", true) => """{"code":"200","result":"null"}""",
                ("Registrasi", false) => """{"code":"200","result":{"kodeBooking":"RO1"}}""",
                ("Email", true) => """{"code":"400","result":"Gagal mengirim email"}""",
                ("GenerateURI", true) => """{"code":"400","result":"Gagal membuat tautan"}""",
                ("GenerateURI", false) => $$"""{"code":"200","result":"{{url.GetLeftPart(UriPartial.Authority)}}/bukti/RO1"}""",
                _ => """{"code":"200","result":"Bukti terkirim"}""",
            });
        });
        app.UseServer(api.Url);
        try
        {
            P.Tap("Daftar", print: false);
            foreach (var alert in alerts)
                Assert.Equal(alert, AlertAndOk());
            WaitFor(() => P.OnUi(() => page.IsEnabled) && !P.Screen().Contains("PreviewLoading"), "the loader to close");
            Assert.Empty(P.PendingAlerts);
            Assert.Equal(crashes, P.Crashes.Count);
        }
        finally
        {
            app.UseServer(app.ApiServerUrl);
            P.Home(print: false);
        }
    }

    /// <summary>J16: with the server's app version changed, the second version check opens UpdateAppPage with the
    /// server's text, and its button opens the store address.</summary>
    [Fact]
    public void J16_a_version_mismatch_opens_the_update_page_whose_button_opens_the_store()
    {
        var settings = (IDictionary<string, string>)S.Settings;
        var versi = settings["VersiRegisOnline"];
        try
        {
            settings["VersiRegisOnline"] = "2.0";
            OpenPendaftaran(expectLoaded: false);
            WaitFor(() => !General.FirstLoadApp, "the first version check");
            OpenPendaftaran(expectLoaded: false);
            Top<UpdateAppPage>();
            Assert.Contains(settings["infoapptidaksesuairegonline"], P.Screen());
            P.Tap("Klik untuk update", print: false);
            Assert.Equal(settings["UrlAplikasiRoStoreAndroid"], P.Opened.Last());
        }
        finally
        {
            settings["VersiRegisOnline"] = versi;
            P.Home(print: false);
        }
    }

    /// <summary>J17: offline, a tap that navigates pushes and logs nothing; the patient check and the booking say
    /// "Periksa Koneksi Internet Anda".</summary>
    [Fact]
    public void J17_offline_navigation_does_nothing_and_check_and_booking_ask_for_the_connection()
    {
        try
        {
            OpenPendaftaran();
            var logs = S.Logs.Count;
            P.SetOnline(false);
            P.Tap("Umum", print: false);
            Assert.IsType<PilihJenisPembayaranPasienPage>(P.TopPage);
            Assert.Equal(logs, S.Logs.Count);
            P.SetOnline(true);

            P.Tap("Umum", print: false);
            Assert.IsType<CekPasienPage>(P.TopPage);
            WaitFor(() => S.Logs.Count > logs, "the push to be logged"); // online, the push is logged
            Assert.Equal("cek data pasien reservasi", S.Logs.Last().menu_akses);
            FillPatient(NoKartu, "00123457", "5", "Maret", "1990");
            P.SetOnline(false);
            P.Tap("Cek Data Pasien", print: false);
            Assert.Equal("Error: Periksa Koneksi Internet Anda [OK]", AlertAndOk());
            Assert.IsType<CekPasienPage>(P.TopPage);

            P.SetOnline(true);
            P.Tap("Cek Data Pasien", print: false);
            Top<KonfirmasiPendaftaranPage>();
            P.Type("Email", "j17@example.com", print: false);
            OpenRoomSheet();
            P.Select("Poli Anak", print: false);
            var bookings = S.Bookings.Count;
            P.SetOnline(false);
            P.Tap("Daftar", print: false);
            Assert.Equal("Warning: Periksa Koneksi Internet Anda [OK]", AlertAndOk());
            Assert.Equal(bookings, S.Bookings.Count);
        }
        finally
        {
            P.SetOnline(true);
        }
    }

    /// <summary>"Cek Data Pasien": the first missing field in the code's order; then the JKN referral-length rule
    /// and the IKS company rule; a date MaxDate refuses goes to the server's check.</summary>
    [Theory]
    [InlineData("Umum", "", "", null, "", "Error: Masukan Nomor Kartu Berobat Anda [OK]")]
    [InlineData("Umum", "00123457", "", null, "", "Error: Masukan Tahun Lahir anda [OK]")]
    [InlineData("Umum", "00123457", "", null, "1990", "Error: Masukan Bulan Lahir anda [OK]")]
    [InlineData("Umum", "00123457", "", "Maret", "1990", "Error: Masukan Tanggal Lahir anda [OK]")]
    [InlineData("Bpjs Kesehatan", "", "", null, "", "Error: Masukan Nomor Kartu Berobat Anda [OK]")]
    [InlineData("Bpjs Kesehatan", "03010701021", "5", "Maret", "1990", "Error: Nomor rujukan bpjs tidak sesuai [OK]")]
    [InlineData("Asuransi Perusahaan", "00123457", "5", "Maret", "1990", "Error: Nama perusahaan asuransi tidak boleh kosong [OK]")]
    [InlineData("Umum", "00123457", "31", "Februari", "1990", "Peringatan: Tanggal lahir tidak valid [OK]")]
    [InlineData("Umum", "00123457", "5", "Maret", "2999", "Peringatan: Tanggal lahir tidak boleh melebihi hari ini [OK]")]
    public void Patient_check_messages(string menu, string kartu, string tanggal, string? bulan, string tahun, string expected)
    {
        OpenPendaftaran();
        P.Tap(menu, print: false);
        Assert.IsType<CekPasienPage>(P.TopPage);
        FillPatient(menu == "Bpjs Kesehatan" ? NoRujukan : NoKartu, kartu, tanggal, bulan, tahun);
        P.Tap("Cek Data Pasien", print: false);
        Assert.Equal(expected, AlertAndOk());
        Assert.IsType<CekPasienPage>(P.TopPage);
    }

    /// <summary>The version check: a "false" answer (any case) to the page's own prefix bypasses it; a matching
    /// version passes; a mismatch fails, and opens UpdateAppPage only when it is not the first check.</summary>
    [Theory]
    [InlineData("false", "2.0", false, true, false)]
    [InlineData("FALSE", "2.0", false, true, false)]
    [InlineData("true", "1.0", false, true, false)]
    [InlineData("true", "2.0", true, false, false)]
    [InlineData("true", "2.0", false, false, true)]
    public void Version_check_bypass_and_mismatch(string bypassReply, string serverVersion, bool firstLoad, bool passes, bool opensUpdatePage)
    {
        OpenPendaftaran();
        var page = (ContentPage)P.TopPage!;
        var settings = (IDictionary<string, string>)S.Settings;
        var (bypass, versi) = (settings[page.ClassId], settings["VersiRegisOnline"]);
        try
        {
            settings[page.ClassId] = bypassReply;
            settings["VersiRegisOnline"] = serverVersion;
            General.FirstLoadApp = firstLoad;
            Assert.Equal(passes, P.OnUi(() => new ReservasiServices().CekVersiAplikasi(page)));
            Assert.False(General.FirstLoadApp);
            var modal = P.OnUi(() => P.Shell.Navigation.ModalStack.LastOrDefault());
            if (opensUpdatePage)
                Assert.Equal(settings["infoapptidaksesuairegonline"], P.OnUi(() => ((Label)Assert.IsType<UpdateAppPage>(modal).FindByName("lbtitle")).Text));
            else
                Assert.Null(modal);
        }
        finally
        {
            (settings[page.ClassId], settings["VersiRegisOnline"]) = (bypass, versi);
            P.Home(print: false);
        }
    }

    /// <summary>Every word capitalised and joined by one space, with none in front; an empty name stays empty.</summary>
    [Theory]
    [InlineData("umum", "Umum")]
    [InlineData("bpjs KESEHATAN", "Bpjs Kesehatan")]
    [InlineData("asuransi  perusahaan", "Asuransi Perusahaan")]
    [InlineData("", "")]
    public void CapitalizeFirstChar(string source, string expected)
    {
        Assert.Equal(expected, DataPasienHelpers.CapitalizeFirstChar(source));
    }

    /// <summary>MaxDate takes the picker's 0-based month index and accepts only a real date not after today.</summary>
    [Theory]
    [InlineData("1990", "2", "5", true)]
    [InlineData("1990", "0", "31", true)]
    [InlineData("2000", "1", "29", true)]
    [InlineData("1900", "1", "29", false)]
    [InlineData("1990", "1", "31", false)]
    [InlineData("1990", "12", "1", false)]
    [InlineData("1990", "-1", "1", false)]
    [InlineData("19x0", "2", "5", false)]
    [InlineData("2999", "2", "5", false)]
    public void MaxDate(string tahun, string bulan, string tanggal, bool expected) =>
        Assert.Equal(expected, TanggalanOutput.MaxDate(tahun, bulan, tanggal));

    // ---------------------------------------------------------------- steps

    string OpenPendaftaran(bool expectLoaded = true)
    {
        P.Home(print: false);
        P.Tab("Pendaftaran", print: false);
        if (expectLoaded)
        {
            Assert.IsType<PilihJenisPembayaranPasienPage>(P.TopPage);
            WaitFor(() => P.Screen().Contains("Pasien Tni Polri"), "the payment options");
        }
        return P.Screen();
    }

    void FillPatient(string kartuField, string kartu, string tanggal, string? bulan, string tahun)
    {
        if (kartu.Length > 0) P.Type(kartuField, kartu, print: false);
        if (tanggal.Length > 0) P.Type("Tanggal Lahir", tanggal, print: false);
        if (bulan != null) P.Select(bulan, print: false);
        if (tahun.Length > 0) P.Type("Tahun Lahir", tahun, print: false);
    }

    KonfirmasiPendaftaranPage ToKonfirmasi(string menu, string kartuField, string kartu)
    {
        OpenPendaftaran();
        P.Tap(menu, print: false);
        FillPatient(kartuField, kartu, "5", "Maret", "1990");
        P.Tap("Cek Data Pasien", print: false);
        return Top<KonfirmasiPendaftaranPage>();
    }

    /// <summary>Opens the room sheet and waits out its one-second delay until the rooms are listed.</summary>
    void OpenRoomSheet()
    {
        P.Tap("search", print: false);
        Assert.Contains("-- sheet PencarianRuangan --", P.Screen());
        WaitFor(() => P.Screen().Contains("Poli Anak"), "the rooms to load");
    }

    /// <summary>Waits for the page that an answer from the server opens.</summary>
    T Top<T>() where T : Page
    {
        WaitFor(() => P.TopPage is T, typeof(T).Name);
        return (T)P.TopPage!;
    }

    /// <summary>Waits for the alert (its server answer may come after the phone settled), presses OK, returns it.</summary>
    string AlertAndOk()
    {
        WaitFor(() => P.PendingAlerts.Count > 0, "an alert");
        var alerts = P.PendingAlerts;
        Assert.True(alerts.Count == 1, $"Expected one alert, found {alerts.Count}:{Environment.NewLine}{string.Join(Environment.NewLine, P.Log.TakeLast(12))}");
        var alert = alerts[0].ToString();
        P.Answer(true, print: false);
        return alert;
    }

    void WaitFor(Func<bool> done, string what)
    {
        var watch = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10), $"Timed out waiting for {what}:{Environment.NewLine}{P.Screen()}");
            Thread.Sleep(50);
            P.Settle();
        }
    }
}
