namespace QuaneTor.Models;

/// <summary>
/// ruangan (poliklinik) tujuan pendaftaran
/// </summary>
public class RuanganModels
{
    public string kdRuangan { get; set; }
    public string namaRuangan { get; set; }
}
