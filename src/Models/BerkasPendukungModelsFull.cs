namespace QuaneTor.Models;

/// <summary>
/// berkas pendukung laporan yang dipilih pelapor
/// </summary>
public class BerkasPendukungModelsFull
{
    /// <summary>
    /// nama file tanpa folder
    /// </summary>
    public string filename { get; set; }
    public FileBerkasPendukungModels filenya { get; set; }
}
