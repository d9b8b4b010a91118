using System.Collections;
using System.Text;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using QuaneTor.Custom;
using QuaneTor.Custom.Control;
using QuaneTor.Models;
using QuaneTor.Pages;
using QuaneTor.Pages.ArtikelPromosi;
using QuaneTor.Services;
using QuaneTor.StubServer;
using The49.Maui.BottomSheet;
using Xunit;

namespace QuaneTor.Tests;

/// <summary>J2-J6 and J18: Beranda, article lists and detail, the category filter, the full menu, the usage log.</summary>
[Collection(AppCollection.Name)]
public sealed class ArtikelTests(AppFixture app)
{
    PhoneHost.Phone Phone => app.Phone;

    /// <summary>The seed's articles of a section that the server counts as active now.</summary>
    List<Artikel> Active(string kategori) => app.Store.Seed.artikel
        .Where(a => a.kategori == kategori && a.awal_aktif <= app.Store.Now && app.Store.Now <= a.akhir_aktif).ToList();

    /// <summary>The articles shown by the list control of type <typeparamref name="T"/> inside the page's layout <paramref name="layout"/>.</summary>
    List<ArtikelKesehatan> Shown<T>(string layout) where T : View => Phone.OnUi(() =>
    {
        // Single requires exactly one child of type T in the named layout, so a missing or
        // duplicated list control fails here.
        var view = Phone.TopPage!.FindByName<Layout>(layout).Children.OfType<T>().Single();
        // ItemDataSource is read by reflection, so any list control that has this property works
        // without a shared base type. A control without it fails on the null-forgiving access.
        var items = (IEnumerable)view.GetType().GetProperty("ItemDataSource")!.GetValue(view)!;
        return items.Cast<ArtikelKesehatan>().ToList();
    });

    /// <summary>
    /// Assert.IsType checks the exact type, not a subclass, and returns the page already cast.
    /// </summary>
    T Top<T>() where T : Page => Assert.IsType<T>(Phone.TopPage);

    /// <summary>
    /// The seed stores article bodies as base64 UTF-8. Decoding one gives the HTML the detail
    /// page's WebView is expected to hold, byte for byte.
    /// </summary>
    static string Html(string base64) => Encoding.UTF8.GetString(Convert.FromBase64String(base64));

    [Fact]
    public void J2_Beranda_fills_from_the_server_and_opens_its_pages()
    {
        Phone.Home();

        var screen = Phone.Screen();
        // No section may still show a "(loading" text once Home has returned.
        Assert.DoesNotContain("(loading", screen);
        Assert.Contains("Promosi Terbaru", screen);
        // Both sides are sorted, so only the set of active promotion ids is checked, not the
        // carousel order. The education grid must match descending akhir_aktif order exactly.
        Assert.Equal(Active("promosi").Select(a => a.id).Order(), Shown<CarouselHeadlineWithIndicator>("layout_promosi").Select(a => a.id).Order());
        Assert.Equal(Active("edukasi").OrderByDescending(a => a.akhir_aktif).Select(a => a.id), Shown<ArtikelCollectionGrid>("layout_edukasi").Select(a => a.id));

        // Each entry gives the text to tap, the page type expected, and, for list pages, the
        // ClassId mode. "Lihat Lainnya" appears more than once on Beranda, and the "#n" suffix
        // tells the occurrences apart.
        foreach (var (tap, page, mode) in new (string, Type, string?)[]
        {
            ("Lihat Lainnya", typeof(Listartikelpage), "promosi"),
            ("Lihat Lainnya#3", typeof(Listartikelpage), "edukasi"),
            ("Pendaftaran", typeof(PilihJenisPembayaranPasienPage), null),
            ("Antrean", typeof(AntreanMainPage), null),
            ("Info Dokter", typeof(Daftarpolidokterpage), null),
            ("telepon", typeof(Kontakpage), null),
        })
        {
            Phone.Tap(tap);
            var top = Phone.TopPage!;
            Assert.IsType(page, top);
            if (mode != null)
                Assert.Equal(mode, Phone.OnUi(() => top.ClassId));
            // Returning Home before the next entry makes every tap start from Beranda.
            Phone.Home();
        }
    }

    [Fact]
    public void J3_a_card_opens_its_detail_with_date_and_decoded_body()
    {
        Phone.Home();
        var promo = app.Store.Seed.artikel.Single(a => a.id == "101");
        // The promotion card is tapped by its image link. The education article further down is
        // tapped by its title.
        Phone.Tap(promo.link_foto);
        var page = Top<Detailartikelpage>();
        var screen = Phone.Screen();
        Assert.Contains(promo.judul, screen);
        Assert.Contains("Berlaku sampai", screen);
        Assert.Contains("28 Februari 2027", screen);
        Assert.Equal(Html(promo.detail), Phone.OnUi(() => ((HtmlWebViewSource)page.FindByName<WebView>("konten").Source).Html));

        Phone.Home();
        var edu = app.Store.Seed.artikel.Single(a => a.id == "209");
        Phone.Tap(edu.judul);
        page = Top<Detailartikelpage>();
        screen = Phone.Screen();
        Assert.Contains(edu.judul, screen);
        // Education articles show no "Berlaku sampai" line, unlike the promotion above.
        Assert.DoesNotContain("Berlaku sampai", screen);
        Assert.Contains("1 April 2026", screen);
        // Only a fragment of the decoded body is checked here, not the whole HTML.
        Assert.Contains("±20 menit", Phone.OnUi(() => ((HtmlWebViewSource)page.FindByName<WebView>("konten").Source).Html));
    }

    [Fact]
    public void J4_the_list_page_loads_its_three_modes_and_the_promotion_headline_opens_its_detail()
    {
        Phone.Home();
        Phone.Tab("Artikel");
        // The Artikel tab opens the list in the "dan" mode, which holds both categories. The count
        // of 10 is tied to the seed.
        Assert.Equal("dan", Phone.OnUi(() => Top<Listartikelpage>().ClassId));
        var all = Shown<ArtikelCollectionList>("layout_content");
        Assert.Equal(10, all.Count);
        Assert.Equal(["edukasi", "promosi"], all.Select(a => a.kategori).Distinct().Order());

        Phone.Home();
        Phone.Tap("Lihat Lainnya");
        Assert.Equal("promosi", Phone.OnUi(() => Top<Listartikelpage>().ClassId));
        var headline = Shown<CarouselListWithIndicator>("layout_headline");
        // In promosi mode the headline holds the two active promotions that end latest, in
        // descending akhir_aktif order.
        Assert.Equal(Active("promosi").OrderByDescending(a => a.akhir_aktif).Take(2).Select(a => a.id), headline.Select(a => a.id));
        Assert.All(Shown<ArtikelCollectionList>("layout_content"), a => Assert.Equal("promosi", a.kategori));

        // The headline card's tap fetches the article (pkrs/detailartikelbyid) and opens it.
        Phone.Tap(headline[0].link_foto + "#1");
        Top<Detailartikelpage>();
        Assert.Contains(headline[0].judul, Phone.Screen());

        Phone.Home();
        Phone.Tap("Lihat Lainnya#3");
        Assert.Equal("edukasi", Phone.OnUi(() => Top<Listartikelpage>().ClassId));
        // In edukasi mode the headline is a carousel of all active education articles, and the
        // content is a grid rather than a list.
        Assert.Equal(Active("edukasi").Select(a => a.id).Order(), Shown<CarouselHeadlineWithIndicator>("layout_headline").Select(a => a.id).Order());
        Assert.All(Shown<ArtikelCollectionGrid>("layout_content"), a => Assert.Equal("edukasi", a.kategori));
    }

    /// <summary>
    /// Reads the chip labels of the open filter sheet. Single fails if no Filterkategoripage sheet
    /// is open, or if more than one is.
    /// </summary>
    List<string> Chips(string layout) => Phone.OnUi(() =>
        BottomSheet.OpenSheets.OfType<Filterkategoripage>().Single().FindByName<FlexLayout>(layout)
            .Children.OfType<Chipskategori>().Select(c => c.TextLabel).ToList());

    [Fact]
    public void J5_the_filter_sheet_searches_selects_and_filters_the_list()
    {
        var promoKat = app.Store.Seed.kategori.Where(k => k.target == "promosi").Select(k => k.nama).ToList();
        Phone.Home();
        Phone.Tap("Lihat Lainnya");
        Phone.Tap("filter");
        // The sheet first shows the first 8 promotion categories in seed order, then expands to
        // all of them, then collapses back to 8.
        Assert.Equal(promoKat.Take(8), Chips("layout_promosi"));
        Phone.Tap("Lihat Lainnya >>");
        Assert.Equal(promoKat, Chips("layout_promosi"));
        Phone.Tap("<< Lihat sedikit");
        Assert.Equal(promoKat.Take(8), Chips("layout_promosi"));

        Phone.Type("Cari Kategori", "gi");
        Assert.Equal(["Gizi", "Gigi dan Mulut"], Chips("layout_promosi"));
        Phone.Tap("Gigi dan Mulut");
        Phone.Type("Cari Kategori", "");
        // After the search text is cleared, the selected chip is listed ahead of the others.
        Assert.Equal(["Gigi dan Mulut", "Vaksinasi", "Medical Check Up"], Chips("layout_promosi").Take(3));
        Phone.Tap("Jantung");
        Phone.Tap("Cari");

        Assert.Empty(Phone.OnUi(() => BottomSheet.OpenSheets));
        // Cari closes the sheet and filters the list to the two chosen tags. The result is sorted,
        // so only which articles appear is checked.
        Assert.Equal(["Gigi dan Mulut", "Jantung"], Shown<ArtikelCollectionList>("layout_content").Select(a => a.main_tag).Order());

        // Emptying the choice reloads the list unfiltered.
        Phone.Tap("filter");
        // Tapping a selected chip deselects it. With nothing selected, Cari shows every active
        // promotion again.
        Phone.Tap("Gigi dan Mulut");
        Phone.Tap("Jantung");
        Phone.Tap("Cari");
        Assert.Equal(Active("promosi").Count, Shown<ArtikelCollectionList>("layout_content").Count);

        // Back closes the sheet first, then leaves the page.
        Phone.Tap("filter");
        Phone.Back();
        Assert.Empty(Phone.OnUi(() => BottomSheet.OpenSheets));
        Top<Listartikelpage>();
        Phone.Back();
        Top<MainPage>();
    }

    [Fact]
    public void J6_every_tile_of_the_full_menu_opens_its_page()
    {
        Phone.Home();
        // This occurrence of "Lihat Lainnya" opens the full menu, not an article list.
        Phone.Tap("Lihat Lainnya#2");
        Top<FullMenuUtama>();
        foreach (var (tile, page) in new[]
        {
            ("Antrean", typeof(AntreanMainPage)),
            ("Pendaftaran", typeof(PilihJenisPembayaranPasienPage)),
            ("Info Dokter", typeof(Daftarpolidokterpage)),
            ("Bed Monitoring", typeof(Informasitempattidurpage)),
            ("Whistleblowing", typeof(PilihJenisPelaporanPage)),
        })
        {
            Phone.Tap(tile);
            Assert.IsType(page, Phone.TopPage);
            // Back must land on the full menu each time, so every tile is tapped from the same
            // page.
            Phone.Back();
            Top<FullMenuUtama>();
        }
    }

    [Fact]
    public void J18_a_pushed_page_is_logged_with_its_ClassId_and_tag()
    {
        Phone.Home();
        // The count is taken before navigating because the log row arrives asynchronously. The
        // loop below polls for up to 5 seconds.
        var before = app.Store.Logs.Count;
        Phone.Tap("Lihat Lainnya#2");
        Top<FullMenuUtama>();

        var deadline = DateTime.UtcNow.AddSeconds(5);
        while (app.Store.Logs.Count == before && DateTime.UtcNow < deadline)
            Thread.Sleep(20);
        // Assert.Single requires exactly one new row, so pushing the page must log once, not zero
        // or several times.
        var row = Assert.Single(app.Store.Logs.Skip(before));
        Assert.Equal("mobile app", row.user_akses);
        Assert.Equal("daftar menu utama lengkap", row.menu_akses);
        Assert.Equal("daftar_menu_utama_lengkap", row.menu_tag);
        // An empty menu_detail arrives as an empty string, not null.
        Assert.Equal("", row.menu_detail);
    }

    /// <summary>A chip is the same category only when both target and id match: an education category
    /// with a promotion category's id neither marks that promotion chip nor is removed by its tap.</summary>
    [Fact]
    public void Filter_selection_matches_on_target_and_id()
    {
        Phone.Home();
        Phone.Tap("Lihat Lainnya");
        var gizi = app.Store.Seed.kategori.Single(k => k.target == "promosi" && k.nama == "Gizi");
        var other = new KategoriberitapromkesModels { id = gizi.id, nama = "Lain", target = "edukasi" };
        // Sets the static selection directly before the sheet opens, seeding it with an education
        // category that shares Gizi's id.
        Phone.OnUi(() => Filterkategoripage.kategoriselected = [other]);
        Phone.Tap("filter");
        Phone.Type("Cari Kategori", "Gizi"); // rebinds the chips against the selection

        Chipskategori Chip() => BottomSheet.OpenSheets.OfType<Filterkategoripage>().Single().FindByName<FlexLayout>("layout_promosi")
            .Children.OfType<Chipskategori>().Single();
        // The promotion Gizi chip is not highlighted, because the selected entry's target differs.
        Assert.NotEqual(Colors.DodgerBlue, Phone.OnUi(() => Chip().BackgroundColor));

        Phone.Tap("Gizi");
        Assert.Equal(Colors.DodgerBlue, Phone.OnUi(() => Chip().BackgroundColor));
        // The tap adds the promotion Gizi instead of removing the education entry, so both remain.
        // Sorting by target puts edukasi first.
        Assert.Equal([("edukasi", gizi.id), ("promosi", gizi.id)],
            Phone.OnUi(() => Filterkategoripage.kategoriselected.Select(k => (k.target, k.id)).Order().ToList()));
        Phone.Home();
    }

    /// <summary>ApiClient reads the server's answer: the envelope's string code "200" gives the result
    /// (raw JSON for arrays), another code throws its result as the message, an empty result throws
    /// "Data not found", and HTTP 204 / 500 throw their own messages.</summary>
    [Theory]
    [InlineData(200, """{"code":"200","result":"OK"}""", "OK", null)]
    [InlineData(200, """{"code":"200","result":[{"id":"1"}]}""", """[{"id":"1"}]""", null)]
    [InlineData(200, """{"code":"400","result":"Data pasien tidak ditemukan"}""", null, "Data pasien tidak ditemukan")]
    [InlineData(200, """{"code":"200","result":""}""", null, "Data not found")]
    [InlineData(204, "", null, "204 - Data yang anda minta tidak ditemukan")]
    [InlineData(500, "", null, "500 - Tidak mendapat respon dari server")]
    public async Task ApiClient_reads_the_envelope_and_the_HTTP_status(int status, string body, string? result, string? error)
    {
        // Every request, whatever its path, gets this one status and body.
        using var api = new LocalApi(_ => (status, body));
        // Points the app's active server row at the local listener. The finally block below
        // restores the fixture's server, so later tests talk to the stub server again.
        app.UseServer(api.Url);
        try
        {
            // The call is started once, and the same task is then awaited or handed to
            // ThrowsAsync.
            var call = new ApiClient().PostDataAsync("uji", null);
            if (error == null)
                Assert.Equal(result, await call);
            else
                Assert.Equal(error, (await Assert.ThrowsAsync<Exception>(() => call)).Message);
        }
        finally
        {
            app.UseServer(app.ApiServerUrl);
        }
    }
}
