namespace QuaneTor.Models;

/// <summary>
/// hasil pengecekan data pasien (atau rujukan)
/// </summary>
public class CheckRegistrasiOutput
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
    public string noKartu { get; set; }
    public bool send2MobileJKN { get; set; }
}
