namespace QuaneTor.Models;

/// <summary>
/// data pasien yang ditampilkan di halaman konfirmasi pendaftaran
/// </summary>
public class CheckRegistrasiOutput2
{
    public string noRm { get; set; }
    public string noTelp { get; set; }
    public string namaPasien { get; set; }
    public string alamat { get; set; }
    public string tglLahir { get; set; }
    public bool isRujukan { get; set; }
    public string asalRujukan { get; set; }
    public string noKunjungan { get; set; }
    public string kelas { get; set; }
    public string tglKunjungan { get; set; }
    public string ruanganRujukan { get; set; }
    public string kodeRuanganRujukan { get; set; }

    /// <summary>
    /// nomor kartu BPJS atau nama perusahaan penjamin
    /// </summary>
    public string noKartu { get; set; }
    public bool send2MobileJKN { get; set; }
    public string namapenjamin { get; set; }
}
