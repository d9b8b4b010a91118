// Stands in for the hospital API server (not the real one): every endpoint of shared/API.md §2 under /api/.
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace QuaneTor.StubServer;

/// <summary>An error answered as <c>{"code":"400","result":message}</c> (HTTP 200).</summary>
public class ApiError(string message, string code = "400") : Exception(message)
{
    public string Code { get; } = code;
}

public static class ServerApp
{
    // No naming policy: property names go out exactly as written.
    static readonly JsonSerializerOptions Json = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static readonly string[] Hari = ["Minggu", "Senin", "Selasa", "Rabu", "Kamis", "Jumat", "Sabtu"];
    static readonly string[] Bulan = ["Januari", "Februari", "Maret", "April", "Mei", "Juni", "Juli", "Agustus", "September", "Oktober", "November", "Desember"];
    static readonly Regex EmailRx = new(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

    /// <summary>
    /// Builds the server. Settings: <c>--urls</c>, <c>--VersiRegisOnline 2.0</c> (or any other settings key),
    /// <c>--SeedFile path</c>, <c>--Today yyyy-MM-dd</c> (pins the server's date).
    /// </summary>
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.WebHost.ConfigureKestrel(k => k.Limits.MaxRequestBodySize = 200_000_000);
        var seedPath = builder.Configuration["SeedFile"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
        builder.Services.AddSingleton(Store.Load(seedPath, builder.Configuration));
        var app = builder.Build();
        var store = app.Services.GetRequiredService<Store>();

        // Every failure is still HTTP 200 with a non-"200" code, as ApiClient expects.
        app.Use(async (ctx, next) =>
        {
            try { await next(ctx); }
            catch (ApiError e) { await Envelope(e.Code, e.Message).ExecuteAsync(ctx); }
            catch (Exception e) when (!ctx.Response.HasStarted)
            {
                Console.Error.WriteLine(e);
                await Envelope("500", "Terjadi kesalahan pada server: " + e.Message).ExecuteAsync(ctx);
            }
        });

        var api = app.MapGroup("/api");
        MapSettings(api, store);
        MapArticles(api, store);
        MapMaster(api, store);
        MapRegistration(api, store);
        MapReports(api, store);
        api.MapPost("/log/createlog", async (HttpRequest req) =>
        {
            var b = await Body(req) as JsonObject ?? throw new ApiError("Data log kosong");
            store.AddLog(new LogRow(store.Now, req.HttpContext.Connection.RemoteIpAddress?.ToString(),
                Str(b, "user_akses"), Str(b, "menu_akses"), Str(b, "menu_tag"), Str(b, "menu_detail"), Str(b, "device_info")));
            return Ok("OK");
        });
        api.MapFallback("{**path}", (HttpRequest req) => Envelope("404", $"Layanan {req.Method} {req.Path} tidak ditemukan"));

        // The booking proof page that GenerateURI points at.
        app.MapGet("/bukti/{kode}", (string kode) =>
        {
            var b = store.FindBooking(kode);
            string H(string? s) => WebUtility.HtmlEncode(s ?? "");
            if (b is null)
                return Results.Content($"<!DOCTYPE html><html><body><h1>Bukti pendaftaran tidak ditemukan</h1><p>{H(kode)}</p></body></html>", "text/html; charset=utf-8", statusCode: 404);
            return Results.Content($"""
                <!DOCTYPE html><html lang="id"><head><meta charset="utf-8"><title>Bukti Pendaftaran {H(b.kodeBooking)}</title></head>
                <body><h1>Bukti Pendaftaran Online</h1><table>
                <tr><td>Kode Booking</td><td><b>{H(b.kodeBooking)}</b></td></tr>
                <tr><td>No. RM</td><td>{H(b.noRm)}</td></tr><tr><td>Nama Pasien</td><td>{H(b.namaPasien)}</td></tr>
                <tr><td>Alamat</td><td>{H(b.alamat)}</td></tr><tr><td>Poliklinik</td><td>{H(b.namaRuangan)}</td></tr>
                <tr><td>Tanggal Periksa</td><td>{H(TanggalId(b.tglPemeriksaan))}</td></tr><tr><td>Email</td><td>{H(b.email)}</td></tr>
                </table><p>Tunjukkan bukti ini di loket pendaftaran.</p></body></html>
                """, "text/html; charset=utf-8");
        });
        app.MapGet("/", () => Results.Text("QuaneTor stand-in hospital API server (not the real one). API under /api/."));
        return app;
    }

    // ---------------- settings ----------------
    static void MapSettings(RouteGroupBuilder api, Store store)
    {
        string Setting(string? key) =>
            !string.IsNullOrWhiteSpace(key) && store.Settings.TryGetValue(key.Trim(), out var v) ? v
            : throw new ApiError($"Pengaturan '{key}' tidak ditemukan");
        api.MapMethods("/CekVersiAplikasi", ["GET", "POST"], (HttpRequest r) => Ok(Setting(r.Query["PrefixAplikasi"])));
        api.MapMethods("/GetSettingValue", ["GET", "POST"], (HttpRequest r) => Ok(Setting(r.Query["prefix"])));
    }

    // ---------------- articles and categories (pkrs/*) ----------------
    static void MapArticles(RouteGroupBuilder api, Store store)
    {
        IEnumerable<Artikel> Active(string? section)
        {
            var now = store.Now;
            return store.Seed.artikel
                .Where(a => (section is null || a.kategori == section) && a.awal_aktif <= now && now <= a.akhir_aktif)
                .OrderByDescending(a => a.awal_aktif).ThenByDescending(a => a.id, StringComparer.Ordinal);
        }
        async Task<IResult> List(HttpRequest req, string? section)
        {
            var b = await Body(req) as JsonObject;
            var n = Int(b, "jumlahdata") ?? 0;
            var tag = Str(b, "main_tag");
            var items = Active(section).Where(a => string.IsNullOrEmpty(tag) || a.main_tag.Equals(tag, StringComparison.OrdinalIgnoreCase));
            if (n > 0) items = items.Take(n);
            return Ok(new { artikel_kesehatan = items.Select(ArtikelOut).ToList() });
        }
        async Task<IResult> Filter(HttpRequest req, string? section)
        {
            var names = (await Body(req) as JsonArray ?? new JsonArray())
                .Select(x => x?.GetValueKind() == JsonValueKind.String ? x.GetValue<string>().Trim() : null)
                .OfType<string>().ToHashSet(StringComparer.OrdinalIgnoreCase);
            return Ok(new { artikel_kesehatan = Active(section).Where(a => names.Contains(a.main_tag)).Select(ArtikelOut).ToList() });
        }
        async Task<IResult> Detail(HttpRequest req, string? section)
        {
            var b = await Body(req) as JsonObject;
            var id = Str(b, "idartikel") ?? Str(b, "id");
            var kat = section ?? Str(b, "kategori");
            var a = store.Seed.artikel.FirstOrDefault(x => x.id == id?.Trim()
                        && (string.IsNullOrEmpty(kat) || kat == "t" || x.kategori.Equals(kat, StringComparison.OrdinalIgnoreCase)))
                    ?? throw new ApiError("Artikel tidak ditemukan");
            return Ok(ArtikelOut(a));
        }
        foreach (var (path, section) in new[] { ("artikel", (string?)null), ("promkes", "promosi"), ("edukasikesehatan", "edukasi") })
        {
            api.MapPost($"/pkrs/{path}headline", (HttpRequest r) => List(r, section));
            api.MapPost(path == "artikel" ? "/pkrs/artikelall" : $"/pkrs/{path}", (HttpRequest r) => List(r, section));
            api.MapPost(path == "artikel" ? "/pkrs/artikelall/filter" : $"/pkrs/{path}/filter", (HttpRequest r) => Filter(r, section));
        }
        api.MapPost("/pkrs/detailartikelbyid", (HttpRequest r) => Detail(r, null));
        api.MapPost("/pkrs/detailpromkes", (HttpRequest r) => Detail(r, "promosi"));
        api.MapPost("/pkrs/detailedukasikesehatan", (HttpRequest r) => Detail(r, "edukasi"));

        IResult Categories(string? target, int take)
        {
            var items = store.Seed.kategori.Where(k => target is null || k.target == target).OrderBy(k => k.id).AsEnumerable();
            return Ok((take > 0 ? items.Take(take) : items).ToList());
        }
        api.MapGet("/pkrs/masterkategori", (string? takedata) => Categories(null, QInt(takedata)));
        api.MapGet("/pkrs/masterkategori/edukasi", (string? takedata) => Categories("edukasi", QInt(takedata)));
        api.MapGet("/pkrs/masterkategori/promkes", (string? takedata) => Categories("promosi", QInt(takedata)));
    }

    static object ArtikelOut(Artikel a) => new
    {
        a.id, a.kategori, a.judul, a.link_foto, a.main_tag, a.awal_aktif, a.akhir_aktif,
        awal_aktif_id = TanggalId(a.awal_aktif), akhir_aktif_id = TanggalId(a.akhir_aktif), a.detail,
    };

    // ---------------- clinics, doctors, contacts, beds, queue, menus, master tables ----------------
    static void MapMaster(RouteGroupBuilder api, Store store)
    {
        var s = store.Seed;
        string NamaPoli(string id) => s.poli.FirstOrDefault(p => p.id == id)?.nama ?? "";
        object DokterOut(Dokter d) => new { d.iddokter, d.namadokter, d.idpoli, namapoli = NamaPoli(d.idpoli), d.link_foto };
        IEnumerable<Dokter> Doctors() => s.dokter.OrderBy(d => d.namadokter, StringComparer.OrdinalIgnoreCase);

        api.MapGet("/pkrs/daftarpoli", (string? page, string? takedata) =>
        {
            var items = s.poli.OrderBy(p => p.nama, StringComparer.OrdinalIgnoreCase).AsEnumerable();
            var take = QInt(takedata);
            if (take > 0) items = items.Skip(Math.Max(0, QInt(page)) * take).Take(take);
            return Ok(items.ToList());
        });
        api.MapGet("/pkrs/daftardokter/all", () => Ok(Doctors().Select(DokterOut).ToList()));
        api.MapGet("/pkrs/daftardokterbyname", (string? param) => Ok(Doctors()
            .Where(d => string.IsNullOrWhiteSpace(param) || d.namadokter.Contains(param.Trim(), StringComparison.OrdinalIgnoreCase))
            .Select(DokterOut).ToList()));
        api.MapGet("/pkrs/daftardokterbypoli", (string? param) => Ok(Doctors()
            .Where(d => d.idpoli.Equals(param?.Trim(), StringComparison.OrdinalIgnoreCase)).Select(DokterOut).ToList()));
        api.MapGet("/pkrs/detailjadwaldokter", (string? param) =>
        {
            var d = s.dokter.FirstOrDefault(x => x.iddokter.Equals(param?.Trim(), StringComparison.OrdinalIgnoreCase));
            var rows = (d?.jadwal ?? []).OrderBy(j => (Array.IndexOf(Hari, j.hari) + 6) % 7).ThenBy(j => j.mulai)
                .Select(j => new { d!.iddokter, j.hari, j.mulai, j.selesai });
            return Ok(rows.ToList());
        });
        api.MapGet("/pkrs/infokontak", () => Ok(s.kontak));

        api.MapGet("/aplicare/infobed", () => Ok(s.bed.OrderBy(b => b.kodekelas).ThenBy(b => b.namaruang).Select(b => new
        {
            b.kodekelas, b.namakelas, b.namaruang, b.deskkelas,
            kapasitas = b.kapasitas.ToString(CultureInfo.InvariantCulture),
            tersedia = b.tersedia.ToString(CultureInfo.InvariantCulture),
            terisi = (b.kapasitas - b.tersedia).ToString(CultureInfo.InvariantCulture),
            lastupdate = store.LoadedAt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
        }).ToList()));

        string Nomor(Loket l, int n) => n > 0 ? $"{l.prefix}{n:D3}" : "-";
        api.MapGet("/DaftarLoket", () => Ok(s.loket.Select(l => new
        {
            l.kdAntrean, l.namaAntrean, l.gedung, l.lokasi,
            jumlahAntrean = Math.Max(0, l.diambil - l.dipanggil),
            nomorDipanggil = Nomor(l, l.dipanggil), nomorTerakhir = Nomor(l, l.diambil),
        }).ToList()));
        api.MapGet("/MonitoringAntrian", (string? param) => Ok(s.loket
            .Where(l => l.dipanggil > 0 && (string.IsNullOrWhiteSpace(param) || l.gedung.Equals(param.Trim(), StringComparison.OrdinalIgnoreCase)))
            .Select(l => new
            {
                noAntrian = $"{l.namaAntrean.Replace("Antrean", "").Trim()}:{Nomor(l, l.dipanggil)}",
                l.kdAntrean, l.namaAntrean, l.gedung, l.lokasi,
            }).ToList()));

        api.MapGet("/LamanUtamaMobile", () => Ok(s.lamanUtama.OrderBy(m => m.urutan).ToList()));
        api.MapGet("/MenuUtama", () => Ok(s.menuPembayaran));
        api.MapGet("/MenuUtamaPelaporan", () => Ok(s.menuPelaporan));
        api.MapGet("/Pengumuman", () => Ok(s.pengumuman.OrderBy(p => p.tipePesan).ToList()));
        api.MapGet("/Kelas", () => Ok(s.kelas));
        api.MapGet("/PenjaminKelompokPasien", () => Ok(s.penjamin.OrderBy(p => p.namaPenjamin).ToList()));
        api.MapGet("/Ruangan", (string? KdDetailJenisJasaPelayanan) =>
        {
            var kd = KdDetailJenisJasaPelayanan?.Trim();
            if (string.IsNullOrEmpty(kd)) throw new ApiError("Kelompok pasien belum dipilih");
            return Ok(s.ruangan.Where(r => r.kelompok.Contains(kd)).OrderBy(r => r.namaRuangan)
                .Select(r => new { r.kdRuangan, r.namaRuangan, kdKelompokPasien = kd }).ToList());
        });
    }

    // ---------------- registration (reservasi online) ----------------
    static void MapRegistration(RouteGroupBuilder api, Store store)
    {
        var s = store.Seed;
        api.MapGet("/CekFormatInputTanggal", (string? tanggal) =>
        {
            var m = Regex.Match(tanggal?.Trim() ?? "", @"^(\d{4})-(\d{1,2})-(\d{1,2})$");
            if (!m.Success) return Ok("Format tanggal lahir tidak valid");
            int y = int.Parse(m.Groups[1].Value), mo = int.Parse(m.Groups[2].Value), d = int.Parse(m.Groups[3].Value);
            if (y < 1900 || mo is < 1 or > 12 || d < 1 || d > DateTime.DaysInMonth(y, mo))
                return Ok("Tanggal lahir tidak valid");
            return Ok(new DateTime(y, mo, d) > store.Today ? "Tanggal lahir tidak boleh melebihi hari ini" : "OK");
        });

        api.MapPost("/CekHariLibur", (string? TglReservasi) =>
        {
            var t = ParseDate(TglReservasi) ?? throw new ApiError("Format tanggal reservasi tidak valid");
            var libur = s.hariLibur.FirstOrDefault(h => ParseDate(h.tanggal) == t);
            return Ok(libur is not null ? $"{TanggalId(t)} adalah hari libur: {libur.keterangan}"
                : t.DayOfWeek == DayOfWeek.Sunday ? $"{TanggalId(t)} hari Minggu, poliklinik tutup"
                : $"{TanggalId(t)} bukan hari libur");
        });

        api.MapPost("/CheckRegistrasi", async (HttpRequest req) =>
        {
            var b = await Body(req) as JsonObject ?? throw new ApiError("Data pasien belum diisi");
            var no = Str(b, "noRm")?.Trim() ?? "";
            if (no.Length == 0) throw new ApiError("Nomor rekam medis / nomor rujukan belum diisi");
            var lahir = ParseDate(Str(b, "tglLahir"));
            var pasien = s.pasien.FirstOrDefault(p => p.noRm == no);
            if (pasien is not null)
            {
                if (lahir is null || ParseDate(pasien.tglLahir) != lahir)
                    throw new ApiError("Tanggal lahir tidak sesuai dengan data pasien");
                return Ok(PasienOut(pasien, null));
            }
            var ruj = s.rujukan.FirstOrDefault(r => r.noRujukan.Equals(no, StringComparison.OrdinalIgnoreCase));
            if (ruj is not null && s.pasien.FirstOrDefault(p => p.noRm == ruj.noRm) is { } pr)
                return Ok(PasienOut(pr, ruj));
            throw new ApiError(no.Length >= 12 ? $"Nomor rujukan {no} tidak ditemukan" : $"Data pasien dengan nomor rekam medis {no} tidak ditemukan");
        });

        api.MapPost("/Registrasi", async (HttpRequest req) =>
        {
            var b = await Body(req) as JsonObject ?? throw new ApiError("Data pendaftaran kosong");
            var pasien = s.pasien.FirstOrDefault(p => p.noRm == Str(b, "noRm")?.Trim())
                         ?? throw new ApiError("Data pasien tidak ditemukan");
            var email = Str(b, "email")?.Trim() ?? "";
            if (!EmailRx.IsMatch(email)) throw new ApiError("Alamat email tidak valid");
            var kelompok = Str(b, "kdKelompokPasien")?.Trim() ?? "";
            if (!s.menuPembayaran.Any(m => m.kdKelompokPasien == kelompok)) throw new ApiError("Jenis pembayaran tidak dikenal");
            var ruang = s.ruangan.FirstOrDefault(r => r.kdRuangan == Str(b, "kdRuangan")?.Trim())
                        ?? throw new ApiError("Poliklinik tujuan belum dipilih");
            if (!ruang.kelompok.Contains(kelompok))
                throw new ApiError($"{ruang.namaRuangan} tidak melayani pendaftaran online untuk jenis pembayaran ini");
            var tgl = ParseDate(Str(b, "tglPemeriksaan")) ?? throw new ApiError("Tanggal pemeriksaan tidak valid");
            if (tgl < store.Today) throw new ApiError("Tanggal pemeriksaan tidak boleh sebelum hari ini");
            var booking = store.AddBooking(kode => new Booking(kode, pasien.noRm, pasien.namaPasien, pasien.alamat, email,
                Str(b, "noTelp") is { Length: > 0 } t ? t : pasien.noTelp, tgl, ruang.kdRuangan, ruang.namaRuangan, kelompok, store.Now));
            return Ok(new
            {
                booking.kodeBooking, booking.noRm, booking.namaPasien, booking.kdRuangan, booking.namaRuangan,
                tglPemeriksaan = booking.tglPemeriksaan.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
            });
        });

        api.MapGet("/Email", (string? kodeBooking) =>
        {
            var b = store.FindBooking(kodeBooking) ?? throw new ApiError($"Kode booking {kodeBooking} tidak ditemukan");
            store.SendEmail(b.email, $"Bukti Pendaftaran Online {b.kodeBooking}",
                $"Yth. {b.namaPasien} (No. RM {b.noRm}),\nPendaftaran Anda di {b.namaRuangan} pada {TanggalId(b.tglPemeriksaan)} " +
                $"berhasil dengan kode booking {b.kodeBooking}.\nTunjukkan kode ini di loket pendaftaran.");
            return Ok($"Bukti pendaftaran telah dikirim ke email {b.email}");
        });

        api.MapPost("/GenerateURI", async (HttpRequest req) =>
        {
            var body = await Body(req) as JsonObject;
            var b = store.FindBooking(Str(body, "kodeBooking")) ?? throw new ApiError("Kode booking tidak ditemukan");
            return Ok($"{req.Scheme}://{req.Host}{req.PathBase}/bukti/{Uri.EscapeDataString(b.kodeBooking)}");
        });
    }

    static object PasienOut(Pasien p, Rujukan? r) => new
    {
        p.noRm, p.noTelp, p.namaPasien, p.alamat, p.tglLahir,
        isRujukan = r is not null,
        noKartu = r?.noKartu ?? p.noKartu,
        asalRujukan = r?.asalRujukan ?? "", noKunjungan = r?.noKunjungan ?? "", kelas = r?.kelas ?? "",
        tglKunjungan = r?.tglKunjungan ?? "", ruanganRujukan = r?.ruanganRujukan ?? "",
        kodeRuanganRujukan = r?.kodeRuanganRujukan ?? "", send2MobileJKN = false,
    };

    // ---------------- reports (whistleblowing, wbbm/*) ----------------
    static void MapReports(RouteGroupBuilder api, Store store)
    {
        var s = store.Seed;
        // Size limit (bytes) for a file, by its extension, from the settings table.
        long Limit(string name)
        {
            var ext = Path.GetExtension(name).ToLowerInvariant();
            var key = ext is ".jpg" or ".jpeg" or ".png" or ".gif" or ".bmp" or ".webp" or ".heic" ? "maxfilesizegambar_zi"
                : ext is ".mp4" or ".mov" or ".3gp" or ".mkv" or ".avi" or ".webm" ? "maxfilesizevideo_zi" : "maxfilesizdoc_zi";
            return store.Settings.TryGetValue(key, out var v) && long.TryParse(v, out var n) ? n : long.MaxValue;
        }
        Upload Save(Report r, string folder, string name, byte[] bytes)
        {
            if (bytes.Length == 0) throw new ApiError($"Berkas {name} kosong");
            if (bytes.Length > Limit(name)) throw new ApiError($"Ukuran berkas {name} melebihi batas {Limit(name) / 1_000_000.0:0.#} MB");
            return store.AddUpload(r.nolaporan, folder, name, bytes);
        }

        api.MapPost("/wbbm/SimpanLaporan", async (HttpRequest req) =>
        {
            var b = await Body(req) as JsonObject ?? throw new ApiError("Data laporan kosong");
            // Two shapes reach this path: PelaporanZiModels and the page's simpanPengaduan object.
            string F(params string[] keys) => keys.Select(k => Str(b, k)?.Trim()).FirstOrDefault(v => !string.IsNullOrEmpty(v)) ?? "";
            var email = F("email");
            if (!EmailRx.IsMatch(email)) throw new ApiError("Alamat email pelapor tidak valid");
            if (F("pengaduan", "kronologi").Length == 0) throw new ApiError("Kronologi pengaduan belum diisi");
            var jenis = F("jenislaporan");
            if (jenis.Length > 0 && !s.menuPelaporan.Any(m => m.namaMenu.Equals(jenis, StringComparison.OrdinalIgnoreCase)))
                throw new ApiError($"Jenis laporan '{jenis}' tidak dikenal");
            var data = b.Where(p => p.Key != "berkasPendukung")
                .ToDictionary(p => p.Key, p => p.Value is null ? null : p.Value.GetValueKind() == JsonValueKind.String ? p.Value.GetValue<string>() : p.Value.ToJsonString());
            var report = store.AddReport(no => new Report(no, jenis, email, "0", data, store.Now));
            if (b["berkasPendukung"] is JsonArray berkas) // base64 files sent inline (simpanPengaduan shape)
                foreach (var (item, i) in berkas.OfType<JsonObject>().Select((x, i) => (x, i + 1)))
                    if (Str(item, "berkas") is { Length: > 0 } b64)
                        Save(report, "Pelaporan", SafeName(Str(item, "filename") ?? Str(item, "namaBerkas") ?? $"berkas-{i}"), Convert.FromBase64String(b64));
            return Ok(report.nolaporan);
        });

        api.MapPost("/wbbm/UnggahDokumen", async (HttpRequest req) =>
        {
            var r = store.FindReport(req.Query["_noaduan"]) ?? throw new ApiError("Nomor laporan tidak ditemukan");
            if (!req.HasFormContentType) throw new ApiError("Berkas harus dikirim sebagai multipart/form-data");
            var files = (await req.ReadFormAsync()).Files;
            if (files.Count == 0) throw new ApiError("Tidak ada berkas yang diunggah");
            var folder = SafeName(req.Query["folderName"].ToString() is { Length: > 0 } f ? f : "Pelaporan");
            var saved = new List<string>();
            foreach (var file in files)
            {
                using var ms = new MemoryStream();
                await file.CopyToAsync(ms);
                var name = SafeName(files.Count == 1 && req.Query["fileName"].ToString() is { Length: > 0 } q ? q : file.FileName);
                saved.Add(Save(r, folder, name, ms.ToArray()).path);
            }
            return Ok($"Berkas tersimpan: {string.Join(", ", saved)}");
        });

        api.MapPost("/wbbm/KirimEmailBuktiLaporan", async (HttpRequest req) =>
        {
            var b = await Body(req) as JsonObject;
            var r = store.FindReport(Str(b, "nolaporan")) ?? throw new ApiError("Nomor laporan tidak ditemukan");
            if (!EmailRx.IsMatch(r.email)) throw new ApiError("Laporan tidak memiliki alamat email yang valid");
            var files = store.UploadsOf(r.nolaporan);
            store.SendEmail(r.email, $"Bukti Laporan {r.nolaporan}",
                $"Laporan {r.jenislaporan} Anda telah kami terima dengan nomor {r.nolaporan} pada {TanggalId(r.dibuat)}.\n" +
                $"Berkas pendukung: {(files.Count == 0 ? "-" : string.Join(", ", files.Select(f => f.fileName)))}.");
            return Ok("OK");
        });
    }

    /// <summary>Keeps only the last path segment and drops characters that break paths or queries.</summary>
    public static string SafeName(string? name)
    {
        var n = (name ?? "").Replace('\\', '/');
        n = n[(n.LastIndexOf('/') + 1)..];
        n = new string(n.Where(c => !char.IsControl(c) && !"&#+?%:*\"<>|".Contains(c) && !Path.GetInvalidFileNameChars().Contains(c)).ToArray());
        n = n.Trim().Trim('.').Trim();
        return n.Length == 0 ? "berkas" : n.Length > 150 ? n[^150..] : n;
    }

    // ---------------- helpers ----------------
    /// <summary>{"code":"200","result":"..."}: strings as they are, anything else serialised into the string.</summary>
    public static IResult Ok(object value) => Envelope("200", value as string ?? JsonSerializer.Serialize(value, Json));
    static IResult Envelope(string code, string result) =>
        Results.Text(JsonSerializer.Serialize(new { code, result }, Json), "application/json; charset=utf-8", Encoding.UTF8, 200);

    /// <summary>The request's JSON body; null for an empty body or the literal <c>null</c>.</summary>
    static async Task<JsonNode?> Body(HttpRequest req)
    {
        var text = await new StreamReader(req.Body, Encoding.UTF8).ReadToEndAsync();
        if (string.IsNullOrWhiteSpace(text)) return null;
        try { return JsonNode.Parse(text, new JsonNodeOptions { PropertyNameCaseInsensitive = true }); }
        catch (JsonException) { throw new ApiError("Format data tidak valid"); }
    }

    static string? Str(JsonObject? o, string key) =>
        o is not null && o.TryGetPropertyValue(key, out var v) && v is not null
            ? v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString()
            : null;

    static int? Int(JsonObject? o, string key) => int.TryParse(Str(o, key), NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : null;

    static int QInt(string? s) => int.TryParse(s?.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : 0;

    static DateTime? ParseDate(string? s) =>
        DateTime.TryParse(s?.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d.Date : null;

    /// <summary>"Minggu, 31 Maret 2024".</summary>
    public static string TanggalId(DateTime d) => $"{Hari[(int)d.DayOfWeek]}, {d.Day} {Bulan[d.Month - 1]} {d.Year}";
}
