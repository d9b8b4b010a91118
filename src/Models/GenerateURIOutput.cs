namespace QuaneTor.Models;

/// <summary>
/// url bukti reservasi terakhir, disimpan agar bisa dibuka lagi dari tombol
/// </summary>
public static class GenerateURIOutput
{
    public static string OutputURI { get; set; } = string.Empty;
}
