namespace QuaneTor.Models;

/// <summary>
/// parameter pendaftaran pasien
/// </summary>
public class RegistrasiPasienModels
{
    public string noRm { get; set; }
    public string noTelp { get; set; }
    public string email { get; set; }
    public string namaPasien { get; set; }
    public string alamat { get; set; }
    public DateTime tglPemeriksaan { get; set; }
    public string kdDetailJenisJasaPelayanan { get; set; }
    public string kdRuangan { get; set; }
    public string kdKelompokPasien { get; set; }
}
