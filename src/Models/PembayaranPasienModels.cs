namespace QuaneTor.Models;

/// <summary>
/// pilihan jenis pembayaran pasien
/// </summary>
public class PembayaranPasienModels
{
    public string namaMenu { get; set; }
    public string tombolTitle { get; set; }

    /// <summary>
    /// contoh: "UMUM", "JKN", "IKS"
    /// </summary>
    public string kodeMenu { get; set; }
    public string kdKelompokPasien { get; set; }

    /// <summary>
    /// A non-empty text is shown as a warning and stops the choice.
    /// </summary>
    public string warningMenu { get; set; }
    public string iconPath { get; set; }
}
