namespace QuaneTor.Models;

/// <summary>
/// kelompok pasien (jenis pembayaran) yang dipilih untuk pendaftaran
/// </summary>
public static class KelompokPasienModels
{
    public static string kdKelompokPasien { get; set; } = string.Empty;

    /// <summary>
    /// nama jenis pembayaran, contoh "umum"
    /// </summary>
    public static string namaPerusahaan { get; set; } = string.Empty;
}
