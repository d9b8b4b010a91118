namespace QuaneTor.Models;

/// <summary>
/// penjamin yang dipilih pasien IKS
/// </summary>
public static class OutputJaminanPeserta
{
    public static string NamaPerusahaan { get; set; } = string.Empty;
}
