namespace QuaneTor.Models;

/// <summary>
/// parameter pengecekan data pasien
/// </summary>
public class CheckRegistrasiInput
{
    /// <summary>
    /// nomor rekam medis, atau nomor rujukan untuk pasien JKN
    /// </summary>
    public string noRm { get; set; }
    public string noTelp { get; set; }

    /// <summary>
    /// format yyyy-MM-dd
    /// </summary>
    public string tglLahir { get; set; }
    public int isPasienPascaRanap { get; set; }
    public string kdRuanganRanap { get; set; }
}
