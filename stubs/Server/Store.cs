// Stands in for the hospital API server (not the real one): seed data types and the in-memory store.
using System.Text.Json;

namespace QuaneTor.StubServer;

// ---- seed (reference tables), loaded from seed.json; property names are the JSON names the app reads ----
public record Artikel(string id, string kategori, string judul, string main_tag, string link_foto,
    DateTime awal_aktif, DateTime akhir_aktif, string detail);
public record Kategori(int id, string nama, string target);
public record Poli(string id, string nama, string link_foto, string warna_background, string warna_border, string warna_text);
public record Jadwal(string hari, string mulai, string selesai);
public record Dokter(string iddokter, string namadokter, string idpoli, string link_foto, List<Jadwal> jadwal);
public record Kontak(string title, string kontak, string icon);
public record Bed(string kodekelas, string namakelas, string deskkelas, string namaruang, int kapasitas, int tersedia);
/// <summary>A queue counter: tickets taken up to <c>diambil</c>, called up to <c>dipanggil</c>.</summary>
public record Loket(string kdAntrean, string namaAntrean, string gedung, string lokasi, string prefix, int diambil, int dipanggil);
public record MenuPembayaran(string kodeMenu, string namaMenu, string kdKelompokPasien, string iconPath, string warningMenu);
public record MenuPelaporan(string kodeMenu, string namaMenu, string iconPath, string noteInfo, List<string> warningMenu);
public record Pengumuman(string isiPengumuman, int tipePesan, string icon, string thumbnail);
public record LamanUtama(string kodeMenu, string namaMenu, string iconPath, int urutan);
public record Kelas(string kdDetailJenisJasaPelayanan, string namaDetailJenisJasaPelayanan);
public record Penjamin(string kdPenjamin, string namaPenjamin, string kdKelompokPasien);
/// <summary>A clinic open for online booking for the payer groups in <c>kelompok</c> (kdKelompokPasien values).</summary>
public record Ruangan(string kdRuangan, string namaRuangan, List<string> kelompok);
public record Pasien(string noRm, string namaPasien, string alamat, string tglLahir, string noTelp, string noKartu);
public record Rujukan(string noRujukan, string noRm, string noKartu, string asalRujukan, string noKunjungan, string kelas,
    string tglKunjungan, string ruanganRujukan, string kodeRuanganRujukan);
public record HariLibur(string tanggal, string keterangan);

public class Seed
{
    public Dictionary<string, string> settings { get; set; } = new();
    public List<Artikel> artikel { get; set; } = new();
    public List<Kategori> kategori { get; set; } = new();
    public List<Poli> poli { get; set; } = new();
    public List<Dokter> dokter { get; set; } = new();
    public List<Kontak> kontak { get; set; } = new();
    public List<Bed> bed { get; set; } = new();
    public List<Loket> loket { get; set; } = new();
    public List<MenuPembayaran> menuPembayaran { get; set; } = new();
    public List<MenuPelaporan> menuPelaporan { get; set; } = new();
    public List<Pengumuman> pengumuman { get; set; } = new();
    public List<LamanUtama> lamanUtama { get; set; } = new();
    public List<Kelas> kelas { get; set; } = new();
    public List<Penjamin> penjamin { get; set; } = new();
    public List<Ruangan> ruangan { get; set; } = new();
    public List<Pasien> pasien { get; set; } = new();
    public List<Rujukan> rujukan { get; set; } = new();
    public List<HariLibur> hariLibur { get; set; } = new();
}

// ---- data written by the app ----
public record Booking(string kodeBooking, string noRm, string namaPasien, string alamat, string email, string noTelp,
    DateTime tglPemeriksaan, string kdRuangan, string namaRuangan, string kdKelompokPasien, DateTime dibuat);
public record Upload(string nolaporan, string folderName, string fileName, string path, byte[] bytes, DateTime diunggah);
public record Report(string nolaporan, string jenislaporan, string email, string statusakhir,
    IReadOnlyDictionary<string, string?> data, DateTime dibuat);
public record LogRow(DateTime waktu, string? ip, string? user_akses, string? menu_akses, string? menu_tag,
    string? menu_detail, string? device_info);
public record SentEmail(string kepada, string subjek, string isi, DateTime waktu);

/// <summary>
/// Everything the stand-in server knows: the seed (read-only) plus what the app stored.
/// Get it from a built app with <c>app.Services.GetRequiredService&lt;Store&gt;()</c>; the list
/// properties return snapshots.
/// </summary>
public sealed class Store
{
    private readonly object _gate = new();
    private readonly List<Booking> _bookings = new();
    private readonly List<Report> _reports = new();
    private readonly List<Upload> _uploads = new();
    private readonly List<LogRow> _logs = new();
    private readonly List<SentEmail> _emails = new();
    private int _bookingSeq, _reportSeq;
    private readonly DateTime? _today;

    public Seed Seed { get; }
    /// <summary>Settings table keyed by prefix (case-insensitive).</summary>
    public IReadOnlyDictionary<string, string> Settings { get; }
    public DateTime LoadedAt { get; }

    public Store(Seed seed, IReadOnlyDictionary<string, string> settings, DateTime? today = null)
    {
        Seed = seed;
        Settings = settings;
        _today = today?.Date;
        LoadedAt = Now;
    }

    /// <summary>Server clock; the date can be pinned with the <c>Today</c> setting (yyyy-MM-dd).</summary>
    public DateTime Now => _today is { } d ? d + DateTime.Now.TimeOfDay : DateTime.Now;
    public DateTime Today => Now.Date;

    public IReadOnlyList<Booking> Bookings { get { lock (_gate) return _bookings.ToList(); } }
    public IReadOnlyList<Report> Reports { get { lock (_gate) return _reports.ToList(); } }
    public IReadOnlyList<Upload> Uploads { get { lock (_gate) return _uploads.ToList(); } }
    public IReadOnlyList<LogRow> Logs { get { lock (_gate) return _logs.ToList(); } }
    /// <summary>Outbox: every e-mail the server "sent" (also written to the console).</summary>
    public IReadOnlyList<SentEmail> Emails { get { lock (_gate) return _emails.ToList(); } }

    public Booking? FindBooking(string? kode) { lock (_gate) return _bookings.FirstOrDefault(b => string.Equals(b.kodeBooking, kode?.Trim(), StringComparison.OrdinalIgnoreCase)); }
    public Report? FindReport(string? no) { lock (_gate) return _reports.FirstOrDefault(r => string.Equals(r.nolaporan, no?.Trim(), StringComparison.OrdinalIgnoreCase)); }
    public IReadOnlyList<Upload> UploadsOf(string nolaporan) { lock (_gate) return _uploads.Where(u => u.nolaporan == nolaporan).ToList(); }

    public Booking AddBooking(Func<string, Booking> make)
    {
        lock (_gate)
        {
            var b = make($"RO{Today:yyMMdd}{++_bookingSeq:D4}");
            _bookings.Add(b);
            return b;
        }
    }

    public Report AddReport(Func<string, Report> make)
    {
        lock (_gate)
        {
            var r = make($"LZI{Today:yyyyMMdd}{++_reportSeq:D4}");
            _reports.Add(r);
            return r;
        }
    }

    /// <summary>Stores a file under folder/report/name; a clashing name gets " (n)" before its extension.</summary>
    public Upload AddUpload(string nolaporan, string folderName, string fileName, byte[] bytes)
    {
        lock (_gate)
        {
            var name = fileName;
            for (var n = 1; _uploads.Any(u => u.nolaporan == nolaporan && u.fileName.Equals(name, StringComparison.OrdinalIgnoreCase)); n++)
                name = $"{Path.GetFileNameWithoutExtension(fileName)} ({n}){Path.GetExtension(fileName)}";
            var u = new Upload(nolaporan, folderName, name, $"{folderName}/{nolaporan}/{name}", bytes, Now);
            _uploads.Add(u);
            return u;
        }
    }

    public void AddLog(LogRow row) { lock (_gate) _logs.Add(row); }

    public SentEmail SendEmail(string kepada, string subjek, string isi)
    {
        var e = new SentEmail(kepada, subjek, isi, Now);
        lock (_gate) _emails.Add(e);
        Console.WriteLine($"[EMAIL] {e.waktu:yyyy-MM-dd HH:mm:ss}\nKepada: {kepada}\nSubjek: {subjek}\n{isi}\n[/EMAIL]");
        return e;
    }

    /// <summary>Reads the seed file; configuration values named like a setting (e.g. VersiRegisOnline) override it.</summary>
    public static Store Load(string seedPath, IConfiguration config)
    {
        var seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(seedPath))
                   ?? throw new InvalidOperationException($"Seed kosong: {seedPath}");
        var settings = new Dictionary<string, string>(seed.settings, StringComparer.OrdinalIgnoreCase);
        foreach (var key in settings.Keys.ToList())
            if (config[key] is { Length: > 0 } v) settings[key] = v;
        DateTime? today = DateTime.TryParse(config["Today"], System.Globalization.CultureInfo.InvariantCulture,
            System.Globalization.DateTimeStyles.None, out var t) ? t : null;
        return new Store(seed, settings, today);
    }
}
