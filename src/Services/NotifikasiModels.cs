using QuaneTor.Custom;

namespace QuaneTor.Services;
/// <summary>
/// fungsi notifikasi dipanggil dari mana
/// </summary>
public class NotifikasiModels
{
    /// <summary>
    /// halaman aktif
    /// </summary>
    public ContentPage HalamanAktif { get; set; } = new();
    /// <summary>
    /// tipe popup yang diinginkan
    /// </summary>
    public PopupType TipePopup { get; set; }
    /// <summary>
    /// url redirect
    /// </summary>
    public string UrlTarget { get; set; } = string.Empty;
    /// <summary>
    /// url gambar redirect
    /// </summary>
    public string ImageUrl { get; set; } = string.Empty;
    /// <summary>
    /// bisa close popup lain
    /// </summary>
    public bool DismissTapOut { get; set; }
    /// <summary>
    /// isi pesan jika tipe popup bukan terdiri dari image saja
    /// </summary>
    public string IsiPesan { get; set; } = string.Empty;
    /// <summary>
    /// fungsi dalam popup yang ekan mengubah ukuran popup maximal
    /// </summary>
    public object Content { get; set; } = new();
}
