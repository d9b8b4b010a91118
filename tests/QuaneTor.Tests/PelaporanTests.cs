using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.Maui.Controls;
using QuaneTor.Custom;
using QuaneTor.Pages;
using QuaneTor.Services;
using Xunit;

namespace QuaneTor.Tests;

/// <summary>J14-J15: the whistleblowing report (PilihJenisPelaporanPage, HalamanPelaporanPage, NotifikasiPage).</summary>
[Collection(AppCollection.Name)]
public sealed class PelaporanTests(AppFixture app) : IDisposable
{
    readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "pelaporan-" + Guid.NewGuid().ToString("N")[..8])).FullName;

    public void Dispose() => Directory.Delete(folder, true);

    /// <summary>J14: the Whistleblowing tile lists the server's report types; the card and its button
    /// both pass the version check and open HalamanPelaporanPage for that type.</summary>
    [Fact]
    public void J14_Whistleblowing_lists_the_report_types_and_opens_the_chosen_one()
    {
        var phone = app.Phone;
        phone.Home();
        phone.Tap("Lihat Lainnya#2");
        phone.Tap("Whistleblowing");
        Until(() => phone.Screen().Contains("[Laporkan Benturan Kepentingan]"));
        var menu = phone.Screen();
        Assert.IsType<PilihJenisPelaporanPage>(phone.TopPage);
        foreach (var m in app.Store.Seed.menuPelaporan)
            Assert.Contains(m.noteInfo, menu);
        Assert.Contains("[Laporkan Pengaduan Layanan]", menu);

        phone.Tap("Pengaduan Layanan"); // the card
        Until(() => phone.TopPage is HalamanPelaporanPage);
        Assert.Equal("PLYN", Assert.IsType<HalamanPelaporanPage>(phone.TopPage).context.kodeMenu);
        phone.Back();
        Until(() => phone.Screen().Contains("[Laporkan Benturan Kepentingan]"));
        phone.Tap("Laporkan Benturan Kepentingan"); // its button
        Until(() => phone.TopPage is HalamanPelaporanPage);
        Assert.Equal("BKEP", Assert.IsType<HalamanPelaporanPage>(phone.TopPage).context.kodeMenu);
        Assert.Empty(phone.PendingAlerts);
    }

    /// <summary>J15: terms, the agree box, the form, an attachment with its preview, and Kirim Laporan:
    /// the server stores the report and its file and e-mails the proof; NotifikasiPage shows the number.</summary>
    [Fact]
    public void J15_a_report_with_an_attachment_is_sent_and_stored()
    {
        var phone = app.Phone;
        var crashes = phone.Crashes.Count;
        var page = OpenForm(agree: false);
        foreach (var term in app.Store.Seed.menuPelaporan.Single(m => m.kodeMenu == "GRAT").warningMenu)
            Assert.Contains(term, phone.Screen());
        phone.Tap("Buat Laporan");
        Assert.StartsWith("Warning: Harap beri tanda ceklis", Answer());
        Assert.DoesNotContain("FORMULIR PELAPORAN", phone.Screen());
        phone.Tap("Saya mengerti dan menyetujui dengan penjelasan diatas");
        phone.Tap("Buat Laporan");
        Assert.Contains("FORMULIR PELAPORAN", phone.Screen());

        FillForm("budi@contoh.co.id");
        var bukti = MakeFile("bukti.png", 3000);
        Pick(page, bukti);
        phone.Tap("bukti.png");
        Assert.Contains("-- popup PreviewBerkasPendukung --", phone.Screen());
        phone.Tap("Tutup");
        Assert.Empty(CommunityToolkit.Maui.Views.Popup.OpenPopups);
        Assert.True(phone.OnUi(() => page.IsEnabled));

        phone.Tap("Kirim Laporan");
        Until(() => phone.TopPage is NotifikasiPage);
        var screen = phone.Screen();
        Assert.IsType<NotifikasiPage>(phone.TopPage);
        Assert.Contains("Laporan Berhasil Diterima", screen);
        var no = Regex.Match(screen, @"Nomor laporan anda: (\S+)").Groups[1].Value;
        var report = app.Store.FindReport(no);
        Assert.NotNull(report);
        Assert.Equal(("Gratifikasi", "budi@contoh.co.id", "Pak X", "Diberi amplop"),
            (report.jenislaporan, report.email, report.data["namaterlapor"], report.data["pengaduan"]));
        var upload = Assert.Single(app.Store.UploadsOf(no));
        Assert.Equal("bukti.png", upload.fileName);
        Assert.Equal(File.ReadAllBytes(bukti), upload.bytes);
        Assert.Contains(app.Store.Emails, e => e.kepada == "budi@contoh.co.id" && e.subjek.Contains(no));
        Assert.Contains("https://contoh.co.id/", phone.Opened);
        Assert.Empty(CommunityToolkit.Maui.Views.Popup.OpenPopups); // the loading popup closed

        phone.Tap("Kembali ke Beranda");
        Assert.IsType<MainPage>(phone.TopPage);
        Assert.Equal(crashes, phone.Crashes.Count);
    }

    /// <summary>Kirim Laporan checks e-mail, address, phone, reported person, chronology, a valid e-mail
    /// and one attachment, in that order; blank text counts as empty, and nothing reaches the server.</summary>
    [Fact]
    public void Kirim_Laporan_names_the_first_missing_item_in_order()
    {
        var phone = app.Phone;
        var reports = app.Store.Reports.Count;
        var page = OpenForm();
        var messages = new List<string>();
        void Kirim() { phone.Tap("Kirim Laporan"); messages.Add(Answer()); }

        Kirim();
        phone.Type("input_email", "budi(at)contoh.co.id");
        phone.Type("input_alamat", "   ");
        Kirim();
        phone.Type("input_alamat", "Jl. Melati 3");
        Kirim();
        phone.Type("input_telepon", "081234567");
        Kirim();
        phone.Type("input_terlapor", "Pak X");
        Kirim();
        phone.Type("input_kronologi", "Diberi amplop");
        Kirim();
        phone.Type("input_email", "budi@contoh.co.id");
        Kirim();

        Assert.Equal([
            "Warning: Email tidak boleh kosong [OK]",
            "Warning: Alamat tidak boleh kosong [OK]",
            "Warning: No telepon tidak boleh kosong [OK]",
            "Warning: Nama terlapor tidak boleh kosong [OK]",
            "Warning: Kronologi laporan kejadian tidak boleh kosong [OK]",
            "Warning: Email yang anda masukkan tidak valid [OK]",
            "Warning: Wajib melampirkan minimal 1 berkas pendukung sebagai bukti [OK]",
        ], messages);
        Assert.Same(page, phone.TopPage);
        Assert.Equal(reports, app.Store.Reports.Count);
    }

    /// <summary>The size check picks the limit by the extension's category (any letter case); a file
    /// in no category passes, and a category whose limit is missing refuses any non-empty file.</summary>
    [Theory]
    [InlineData("laporan.pdf", 10001, "dokumen adalah .01 Mb")]
    [InlineData("laporan.DOCX", 10000, "")]
    [InlineData("rekaman.mp4", 30001, "video adalah .03 Mb")]
    [InlineData("rekaman.webm", 25000, "")]
    [InlineData("foto.JPG", 20001, "photo adalah .02 Mb")]
    [InlineData("foto.png", 20000, "")]
    [InlineData("catatan.txt", 90000, "")]
    [InlineData("foto.heic", 1, "photo adalah  Mb")] // no "gambar" limit: 0 bytes
    public void IsFileSizeLarger_uses_the_limit_of_the_files_category(string name, int size, string expected)
    {
        var limits = new Dictionary<string, long> { ["dokumen"] = 10000, ["video"] = 30000, ["gambar"] = 20000 };
        if (size == 1)
            limits.Remove("gambar");
        var result = ConvertBase64.IsFileSizeLarger(MakeFile(name, size), limits);
        if (expected == "")
            Assert.Equal("", result);
        else
            Assert.Matches($@"^Ukuran {Regex.Escape(name)} \([^)]*\), ukuran maximal upload {Regex.Escape(expected)}$", result);
    }

    /// <summary>The page refuses a file over the server's limit with the size message, ignores a second
    /// file of the same name, and deletes one only after "Ya".</summary>
    [Fact]
    public void Attachments_refuse_an_oversized_file_ignore_a_same_name_and_delete_after_Ya()
    {
        var phone = app.Phone;
        var page = OpenForm();
        var limit = long.Parse(app.Store.Settings["maxfilesizegambar_zi"]);

        Pick(page, MakeFile("besar.jpg", (int)limit + 1));
        Assert.StartsWith("Error: Ukuran besar.jpg (", Answer());
        Pick(page, MakeFile("bukti.png", 10));
        Pick(page, MakeFile(Path.Combine("lain", "bukti.png"), 20));
        Assert.Empty(phone.PendingAlerts);
        Assert.Equal([10L], phone.OnUi(() => page._berkasPendukungfull.Select(b => Convert.FromBase64String(b.filenya.berkas).LongLength).ToList()));
        Assert.Single(Regex.Matches(phone.Screen(), @"- bukti\.png"));

        phone.Tap("tempatsampah");
        Assert.Equal("Warning?: Anda yakin untuk menghapus berkas pendukung ini? [Ya/Tidak]", Answer(false));
        Assert.Contains("- bukti.png", phone.Screen());
        phone.Tap("tempatsampah");
        Answer(true);
        Assert.DoesNotContain("bukti.png", phone.Screen());
        Assert.Empty(phone.OnUi(() => page._berkasPendukungfull.ToList()));
    }

    /// <summary>When sending fails after the report was stored (the attachment is gone from the phone),
    /// the error is shown, NotifikasiPage shows the failure and its button goes back to the form.</summary>
    [Fact]
    public void A_failed_upload_shows_the_failure_and_Kembali_ke_Formulir_returns_to_the_form()
    {
        var phone = app.Phone;
        var reports = app.Store.Reports.Count;
        var page = OpenForm();
        FillForm("sari@contoh.id");
        var bukti = MakeFile("hilang.pdf", 100);
        Pick(page, bukti);
        File.Delete(bukti);

        phone.Tap("Kirim Laporan");
        Until(() => phone.PendingAlerts.Count > 0);
        Assert.StartsWith("Error: ", Answer());
        Until(() => phone.TopPage is NotifikasiPage);
        Assert.IsType<NotifikasiPage>(phone.TopPage);
        Assert.Contains("Laporan Gagal Dikirim", phone.Screen());
        Assert.Equal(reports + 1, app.Store.Reports.Count);
        Assert.Empty(app.Store.UploadsOf(app.Store.Reports[^1].nolaporan));

        phone.Tap("Kembali ke Formulir");
        Assert.Same(page, phone.TopPage);
        Assert.Contains("FORMULIR PELAPORAN", phone.Screen());
    }

    /// <summary>J15: a file the server refuses (here for an unknown report number) is not counted as sent.</summary>
    [Fact]
    public void An_upload_the_server_refuses_is_not_counted_as_sent()
    {
        var berkas = new QuaneTor.Models.BerkasPendukungModelsFull
        {
            filename = "bukti.png",
            filenya = new QuaneTor.Models.FileBerkasPendukungModels { url = MakeFile("bukti.png", 100) },
        };
        Assert.False(Task.Run(() => new ReservasiServices().UploadDokumenZi([berkas], "TIDAK-ADA")).Result);
    }

    /// <summary>J15: an attachment's base64 holds the whole stream from its start, however many reads that takes.</summary>
    [Fact]
    public void ToBase64FromStream_encodes_the_whole_stream()
    {
        var bytes = File.ReadAllBytes(MakeFile("foto.jpg", 5000));
        using var sedikit = new SedikitSedikit(bytes);
        Assert.Equal(Convert.ToBase64String(bytes), sedikit.ToBase64FromStream());
        using var sudahDibaca = new MemoryStream(bytes) { Position = 100 };
        Assert.Equal(Convert.ToBase64String(bytes), sudahDibaca.ToBase64FromStream());
    }

    /// <summary>A stream that hands out at most 1000 bytes a read, as a content or network stream may.</summary>
    sealed class SedikitSedikit(byte[] bytes) : MemoryStream(bytes)
    {
        public override int Read(byte[] buffer, int offset, int count) => base.Read(buffer, offset, Math.Min(count, 1000));
        public override int Read(Span<byte> buffer) => base.Read(buffer[..Math.Min(buffer.Length, 1000)]);
    }

    /// <summary>A picked file that cannot be opened (the stand-in cannot open one) is reported in an
    /// error alert; the app keeps running on the form.</summary>
    [Fact]
    public void A_picked_file_that_cannot_be_opened_shows_an_error()
    {
        var phone = app.Phone;
        var page = OpenForm();
        var crashes = phone.Crashes.Count;
        phone.PickFiles(MakeFile("bukti.png", 10));
        try
        {
            phone.Tap("unggah");
            Assert.StartsWith("Error: ", Answer()); // the storage permission, which the stand-in cannot check
            Until(() => phone.PendingAlerts.Count > 0);
            Assert.StartsWith("Error: ", Answer());
            Assert.Equal(crashes, phone.Crashes.Count);
            Assert.Same(page, phone.TopPage);
        }
        finally
        {
            phone.PickFiles();
        }
    }

    // ---------------------------------------------------------------- helpers

    /// <summary>From Beranda to the Gratifikasi report page; with <paramref name="agree"/>, ticks the box and opens the form.</summary>
    HalamanPelaporanPage OpenForm(bool agree = true)
    {
        var phone = app.Phone;
        phone.Home();
        phone.Tap("Lihat Lainnya#2");
        phone.Tap("Whistleblowing");
        Until(() => phone.Screen().Contains("[Laporkan Gratifikasi]"));
        phone.Tap("Laporkan Gratifikasi");
        Until(() => phone.TopPage is HalamanPelaporanPage);
        var page = Assert.IsType<HalamanPelaporanPage>(phone.TopPage);
        // the size limits, which the page loads from the server in the background
        var limits = typeof(HalamanPelaporanPage).GetProperty("infoFileSize", BindingFlags.Instance | BindingFlags.NonPublic)!;
        Until(() => phone.OnUi(() => limits.GetValue(page)) is Dictionary<string, long> { Count: 3 });
        if (agree)
        {
            phone.Check("cbox_acc");
            phone.Tap("Buat Laporan");
        }
        return page;
    }

    void FillForm(string email)
    {
        var phone = app.Phone;
        phone.Type("input_nama", "Budi");
        phone.Type("input_alamat", "Jl. Melati 3");
        phone.Type("input_telepon", "081234567");
        phone.Type("input_email", email);
        phone.Type("input_terlapor", "Pak X");
        phone.Type("input_kronologi", "Diberi amplop");
    }

    /// <summary>The picker's step for one chosen file: net10.0 cannot supply FileResult.OpenReadAsync(),
    /// so the file's stream and path go straight to the page's ManageFileOpened, as PickMultipleFile does.</summary>
    void Pick(HalamanPelaporanPage page, string path)
    {
        app.Phone.OnUi(() =>
        {
            using var stream = File.OpenRead(path);
            typeof(HalamanPelaporanPage).GetMethod("ManageFileOpened", BindingFlags.Instance | BindingFlags.NonPublic)!
                .Invoke(page, [stream, path]);
        });
        app.Phone.Settle();
    }

    /// <summary>Settles until <paramref name="done"/> holds: the stand-in counts a request as done once its
    /// headers arrive, so on a busy machine a settle can end before the app has read the reply.</summary>
    void Until(Func<bool> done)
    {
        var watch = System.Diagnostics.Stopwatch.StartNew();
        while (!done() && watch.Elapsed < TimeSpan.FromSeconds(15))
        {
            Thread.Sleep(50);
            app.Phone.Settle();
        }
    }

    /// <summary>Answers the alert on screen and returns it as "Title: Message [buttons]".</summary>
    string Answer(bool accept = true)
    {
        var alert = Assert.Single(app.Phone.PendingAlerts).ToString();
        app.Phone.Answer(accept, print: false);
        return alert;
    }

    string MakeFile(string name, int size)
    {
        var path = Path.Combine(folder, name);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        var bytes = new byte[size];
        new Random(size).NextBytes(bytes);
        File.WriteAllBytes(path, bytes);
        return path;
    }
}
