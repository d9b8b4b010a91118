namespace QuaneTor.Models;

/// <summary>
/// parameter kirim email bukti laporan
/// </summary>
public class KirimEmailZi
{
    public string nolaporan { get; set; }
}
