namespace QuaneTor.Models;

/// <summary>
/// jadwal praktek dokter
/// </summary>
public class DetailDokterCareModels
{
    public string hari { get; set; }
    public string mulai { get; set; }
    public string selesai { get; set; }
}
