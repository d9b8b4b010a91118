namespace QuaneTor.Models;

/// <summary>
/// nilai umum yang dipakai bersama di seluruh aplikasi
/// </summary>
public static class General
{
    /// <summary>
    /// warna statusbar dan navbar halaman
    /// </summary>
    public static Color Hex_putih { get; } = Colors.White;
    public static Color Hex_abu_tua { get; } = Color.FromArgb("#343A40");
    public static Color Hex_biru { get; } = Color.FromArgb("#3C53A4");
    public static Color Hex_hijau { get; } = Color.FromArgb("#29B571");

    /// <summary>
    /// Starts true so that only the very first version check of a run skips the update page.
    /// </summary>
    public static bool FirstLoadApp { get; set; } = true;

    /// <summary>
    /// hasil cek versi aplikasi terakhir
    /// </summary>
    public static bool IsVersiAplikasiSesuai { get; set; }

    /// <summary>
    /// pesan terakhir, misalnya saat tidak ada koneksi internet
    /// </summary>
    public static string Pesan { get; set; } = string.Empty;

    /// <summary>
    /// pengumuman terkini (tipePesan 99)
    /// </summary>
    public static string UrlPengumumanTerkini { get; set; } = string.Empty;
    public static string ObjectAffectedPengumuman { get; set; } = string.Empty;
    public static string UrlPengumumanTarget { get; set; } = string.Empty;

    /// <summary>
    /// Extensions (with the leading dot) of the three upload categories whose size limits come
    /// from the server: dokumen, video and gambar.
    /// </summary>
    public static string[] pdfExt { get; } = [".pdf", ".doc", ".docx"];
    public static string[] videoExt { get; } = [".mp4", ".mov", ".3gp", ".mkv", ".avi", ".webm"];
    public static string[] imageExt { get; } = [".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp", ".heic"];
}
