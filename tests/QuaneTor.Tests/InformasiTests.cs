using Microsoft.Maui.Controls;
using PhoneHost;
using QuaneTor.Models;
using QuaneTor.Pages;
using QuaneTor.Pages.Dokterdanpoli;
using QuaneTor.Pages.Pasien;
using QuaneTor.Services;
using Xunit;

namespace QuaneTor.Tests;

/// <summary>J7-J10, J19, J20: clinics and doctors, contacts, beds, queue, server choice, other screens.</summary>
[Collection(AppCollection.Name)]
public sealed class InformasiTests(AppFixture app)
{
    Phone Phone => app.Phone;

    T Items<T>(string listName) => Phone.OnUi(() =>
        (T)Phone.TopPage!.FindByName<ItemsView>(listName).ItemsSource);

    /// <summary>J7: clinic grid, search by name (list), clear (grid again), tap in grid and in list,
    /// doctors searched by name, doctor's schedule.</summary>
    [Fact]
    public void J7_clinics_doctors_and_schedule()
    {
        Phone.Home();
        var screen = Phone.Tap("Info Dokter");
        Assert.IsType<Daftarpolidokterpage>(Phone.TopPage);
        Assert.Contains("<list PoliCollectionGrid>", screen);
        Assert.Contains("Poli Gigi", screen);

        Phone.Tap("Poli Jantung");
        Assert.Equal("Poli Jantung", Assert.IsType<Daftardokterdipoli>(Phone.TopPage).Title);
        Phone.Back();

        screen = Phone.Type("Cari Poliklinik", "anak");
        Assert.Contains("<list PoliCollectionList>", screen);
        Assert.Contains("Poli Anak", screen);
        Assert.DoesNotContain("Poli Gigi", screen);
        screen = Phone.Type("Cari Poliklinik", "");
        Assert.Contains("<list PoliCollectionGrid>", screen);
        Assert.Contains("Poli Gigi", screen);

        Phone.Type("Cari Poliklinik", "anak");
        screen = Phone.Tap("Poli Anak");
        Assert.Equal("Poli Anak", Assert.IsType<Daftardokterdipoli>(Phone.TopPage).Title);
        Assert.Contains("dr. Bayu Pratama, Sp.A", screen);
        screen = Phone.Type("Cari Dokter", "SINTA");
        Assert.Contains("dr. Sinta Maharani, Sp.A", screen);
        Assert.DoesNotContain("dr. Bayu Pratama", screen);

        Phone.Tap("dr. Sinta Maharani, Sp.A");
        Assert.IsType<Detaildokterpage>(Phone.TopPage);
        var jadwal = Items<List<DetailDokterCareModels>>("card_jadwal_dokter");
        Assert.Equal(["Senin 08:00-12:00", "Rabu 08:00-12:00", "Jumat 13:00-16:00"],
            jadwal.Select(j => $"{j.hari} {j.mulai}-{j.selesai}"));
        Assert.Empty(Phone.Crashes);
    }

    /// <summary>J7: a required search field keeps the typed text; only its caption gains " *", once.</summary>
    [Fact]
    public void J7_a_required_search_field_keeps_its_text_and_marks_its_caption_once()
    {
        Phone.Home();
        Phone.Tap("Info Dokter");
        var cari = Phone.OnUi(() => Phone.TopPage!.FindByName<QuaneTor.Custom.OutlineEntrySearch>("input_cari_poli"));
        Phone.OnUi(() => cari.IsRequired = true);
        Phone.Type("Cari Poliklinik", "anak");
        var screen = Phone.Type("Cari Poliklinik", "anak");
        Assert.Equal("anak", Phone.OnUi(() => cari.TextEntry));
        Assert.Contains("Poli Anak", screen);
        Assert.Contains("Cari Poliklinik *", screen);
        Assert.DoesNotContain("* *", screen);
    }

    /// <summary>J8: the phone icon opens the contacts; a tap copies the contact and shows the toast.</summary>
    [Fact]
    public void J8_a_tapped_contact_is_copied_with_a_toast()
    {
        Phone.Home();
        var screen = Phone.Tap("telepon");
        Assert.IsType<Kontakpage>(Phone.TopPage);
        Assert.Contains("0812-3456-7890", screen);

        var toasts = Phone.Toasts.Count;
        Phone.Tap("WhatsApp");
        Assert.Equal("0812-3456-7890", Phone.ClipboardText);
        Assert.Equal("Kontak berhasil disalin ke clipboard", Assert.Single(Phone.Toasts.Skip(toasts)));
    }

    /// <summary>J9: Bed Monitoring (FullMenuUtama) lists the beds ordered by class, then room.</summary>
    [Fact]
    public void J9_bed_monitoring_lists_the_rooms()
    {
        Phone.Home();
        Phone.Tap("Lihat Lainnya#2");
        var screen = Phone.Tap("Bed Monitoring");
        Assert.IsType<Informasitempattidurpage>(Phone.TopPage);
        Assert.Contains("Ketersediaan Tempat Tidur", screen);
        Assert.Equal(["ICU/ICU Dewasa", "KL1/Mawar", "KL1/Melati", "KL2/Dahlia", "KL3/Cempaka", "KL3/Kenanga", "VIP/Anggrek"],
            Items<List<Infobedmonitoringmodels>>("list_tempat_tidur").Select(b => $"{b.kodekelas}/{b.namaruang}"));
    }

    /// <summary>J10: the Antrean tile (Beranda and FullMenuUtama) shows the counters; tapping one shows
    /// the numbers being called in its building.</summary>
    [Fact]
    public void J10_queue_counters_and_the_numbers_called_in_a_building()
    {
        Phone.Home();
        Phone.Tap("Lihat Lainnya#2");
        Phone.Tap("Antrean");
        Assert.IsType<AntreanMainPage>(Phone.TopPage);

        Phone.Home();
        var screen = Phone.Tap("Antrean");
        Assert.IsType<AntreanMainPage>(Phone.TopPage);
        Assert.Contains("Gedung B, Lantai 1 Ruang 102", screen);
        Assert.Contains("11 / F041", screen);

        screen = Phone.Tap("Farmasi");
        Assert.Contains("Nomor Dipanggil - Gedung B", screen);
        Assert.Equal(["Farmasi F030", "Poli Gigi G004"],
            Items<List<MonitoringAntreanModels>>("list_monitoring").Select(m => $"{m.title} {m.noAntrian}"));
        Assert.Empty(Phone.PendingAlerts);
    }

    /// <summary>J19: GantiServerPage lists the servers; the ticked one becomes ServerName (what ApiClient
    /// calls), and the ticks follow. "Operasional Lokal" (a fixed IP) is never ticked.</summary>
    [Fact]
    public void J19_the_ticked_server_becomes_the_active_one()
    {
        Phone.Home();
        try
        {
            var screen = Phone.Open("GantiServerPage");
            Assert.Contains("[x] checkbox\n      Operasional  (tap)", screen.ReplaceLineEndings("\n"));

            screen = Phone.Check("Tester");
            Assert.Equal("https://hospital.example:5512/api/", ServerName());
            Assert.Contains("[ ] checkbox\n      Operasional  (tap)", screen.ReplaceLineEndings("\n"));
            Assert.Contains("[x] checkbox\n      Tester  (tap)", screen.ReplaceLineEndings("\n"));

            Phone.Check("Operasional");
            Assert.Equal(app.ApiServerUrl, ServerName());
            Assert.Equal(["Operasional"], Phone.OnUi(() => QuaneTor.App.SQLiteServer.LoadAll().Where(s => s.IsAktif).Select(s => s.Nama).ToList()));
        }
        finally
        {
            app.UseServer(app.ApiServerUrl);
        }
    }

    /// <summary>J20: the other screens open by their routes and show their content; InitPasienPage's
    /// label opens PendaftaranPasienBaru; RiwayatPage's menu opens both history pages.</summary>
    [Fact]
    public void J20_the_other_screens_open_by_route()
    {
        (string route, Type page, string text)[] screens =
        [
            ("LoginPage", typeof(LoginPage), "Welcome to .NET MAUI!"),
            ("DetailPasienPage", typeof(DetailPasienPage), "Welcome to .NET MAUI!"),
            ("RiwayatReservasiPage", typeof(RiwayatReservasiPage), "Nomor Kartu Berobat"),
            ("RiwayatBerobatPage", typeof(RiwayatBerobatPage), "Welcome to .NET MAUI!"),
            ("UnderMaintenancePage", typeof(UnderMaintenancePage), "Welcome to .NET MAUI!"),
            ("InitPasienPage", typeof(InitPasienPage), "Klik untuk pengajuan pendaftaran"),
        ];
        foreach (var (route, page, text) in screens)
        {
            Phone.Home();
            var screen = Phone.Open(route);
            Assert.IsType(page, Phone.TopPage);
            Assert.Contains(text, screen);
        }
        var daftar = Phone.Tap("Klik untuk pengajuan pendaftaran");
        Assert.IsType<PendaftaranPasienBaru>(Phone.TopPage);
        Assert.Contains("Pendaftaran Pasien Baru", daftar);

        Phone.Home();
        Phone.Open("RiwayatPage");
        Phone.Select("Reservasi Online");
        Assert.IsType<RiwayatReservasiPage>(Phone.TopPage);
        Phone.Back();
        Phone.Select("Berobat");
        Assert.IsType<RiwayatBerobatPage>(Phone.TopPage);
        Assert.Empty(Phone.Crashes);
    }

    // ------------------------------------------------------------ rules, against a tiny local server

    /// <summary>DaftarLoket strips the word "Antrean" and trims the name, and sets kdAntrean to the text
    /// colour; MonitoringAntrian splits "title:number" (text after a second ':' is dropped), and a number
    /// without ':' fails the whole call.</summary>
    [Fact]
    public async Task Queue_names_are_trimmed_and_called_numbers_are_split()
    {
        using var server = new LocalApi(new Dictionary<string, string>
        {
            ["DaftarLoket"] = """[{"kdAntrean":"L01","namaAntrean":" Antrean Poli Anak ","gedung":"Gedung A"},{"kdAntrean":"L02","namaAntrean":"Kasir","gedung":"Gedung B"}]""",
            ["MonitoringAntrian?param=Gedung A"] = """[{"noAntrian":"Poli Anak:B012"},{"noAntrian":"Kasir:K001:lama"}]""",
            ["MonitoringAntrian?param=Gedung B"] = """[{"noAntrian":"Kasir:K001"},{"noAntrian":"K002"}]""",
        });
        await WithServer(server.Url, async () =>
        {
            var client = new ReservasiServices();

            var loket = await client.DaftarLoket();
            Assert.Equal(["Poli Anak", "Kasir"], loket.Select(l => l.namaAntrean));
            Assert.All(loket, l => Assert.Equal("#212121", l.kdAntrean));

            var dipanggil = await client.MonitoringAntrian("Gedung A");
            Assert.Equal(["Poli Anak|B012", "Kasir|K001"], dipanggil.Select(m => $"{m.title}|{m.noAntrian}"));

            await Assert.ThrowsAnyAsync<Exception>(() => client.MonitoringAntrian("Gedung B"));
        });
    }

    /// <summary>The bed page orders the rows itself (by class code, then room), whatever order they come in.</summary>
    [Fact]
    public async Task Bed_rows_are_ordered_by_class_then_room()
    {
        using var server = new LocalApi(new Dictionary<string, string>
        {
            ["aplicare/infobed"] = """
                [{"kodekelas":"VIP","namakelas":"VIP","namaruang":"Anggrek"},
                 {"kodekelas":"KL1","namakelas":"Kelas 1","namaruang":"Melati"},
                 {"kodekelas":"KL1","namakelas":"Kelas 1","namaruang":"Mawar"},
                 {"kodekelas":"ICU","namakelas":"ICU","namaruang":"ICU Dewasa"}]
                """,
        });
        Phone.Home();
        await WithServer(server.Url, () =>
        {
            Phone.Tap("Lihat Lainnya#2");
            Phone.Tap("Bed Monitoring");
            Assert.Equal(["ICU/ICU Dewasa", "KL1/Mawar", "KL1/Melati", "VIP/Anggrek"],
                Items<List<Infobedmonitoringmodels>>("list_tempat_tidur").Select(b => $"{b.kodekelas}/{b.namaruang}"));
            return Task.CompletedTask;
        });
        Phone.Home();
    }

    string ServerName() => Phone.OnUi(() => QuaneTor.App.SQLiteServer.ServerName);

    async Task WithServer(string url, Func<Task> body)
    {
        app.UseServer(url);
        try { await body(); }
        finally { app.UseServer(app.ApiServerUrl); }
    }
}
