namespace QuaneTor.Models;

/// <summary>
/// data laporan (whistleblowing) yang dikirim ke server
/// </summary>
public class PelaporanZiModels
{
    public string jenislaporan { get; set; }
    public string namapelapor { get; set; }
    public string alamat { get; set; }
    public string telepon { get; set; }
    public string email { get; set; }
    public string namaterlapor { get; set; }
    public string pengaduan { get; set; }

    /// <summary>
    /// info perangkat dan jaringan dalam bentuk teks json
    /// </summary>
    public string devicepelapor { get; set; }
    public string ippelapor { get; set; }
    public string macpelapor { get; set; }
    public string networkpelapor { get; set; }
    public string statusakhir { get; set; }
    public string latpelapor { get; set; }
    public string longpelapor { get; set; }
    public string pekerjaan { get; set; }
}
