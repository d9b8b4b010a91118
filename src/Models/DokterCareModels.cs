namespace QuaneTor.Models;

/// <summary>
/// data dokter di poliklinik
/// </summary>
public class DokterCareModels
{
    public string iddokter { get; set; }
    public string link_foto { get; set; }
    public string namadokter { get; set; }
    public string namapoli { get; set; }
}
