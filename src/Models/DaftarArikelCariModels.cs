namespace QuaneTor.Models;

/// <summary>
/// parameter pencarian daftar artikel
/// </summary>
public class DaftarArikelCariModels
{
    public int jumlahdata { get; set; }
    public string kategori { get; set; }
    public string main_tag { get; set; }
}
