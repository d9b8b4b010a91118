namespace QuaneTor.Models;

/// <summary>
/// pilihan jenis pelaporan
/// </summary>
public class DaftraPelaporanModels
{
    public string namaMenu { get; set; }
    public string tombolTitle { get; set; }
    public string kodeMenu { get; set; }

    /// <summary>
    /// syarat dan ketentuan yang harus disetujui pelapor
    /// </summary>
    public List<string> warningMenu { get; set; }
    public string iconPath { get; set; }
    public string noteInfo { get; set; }
}
