namespace QuaneTor.Models;

/// <summary>
/// isi berkas pendukung
/// </summary>
public class FileBerkasPendukungModels
{
    /// <summary>
    /// isi file dalam base64
    /// </summary>
    public string berkas { get; set; }

    /// <summary>
    /// path lengkap file di perangkat
    /// </summary>
    public string url { get; set; }
}
