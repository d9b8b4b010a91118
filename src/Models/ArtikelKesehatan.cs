namespace QuaneTor.Models;

/// <summary>
/// artikel promosi dan edukasi kesehatan
/// </summary>
public class ArtikelKesehatan
{
    public string id { get; set; }
    public string kategori { get; set; }
    public string link_foto { get; set; }
    public string judul { get; set; }
    public string main_tag { get; set; }

    /// <summary>
    /// akhir masa aktif artikel, dipakai untuk mengurutkan artikel terbaru
    /// </summary>
    public DateTime akhir_aktif { get; set; }

    /// <summary>
    /// tanggal awal dan akhir aktif yang sudah diformat untuk ditampilkan
    /// </summary>
    public string awal_aktif_id { get; set; }
    public string akhir_aktif_id { get; set; }

    /// <summary>
    /// isi artikel berupa html yang di-encode base64
    /// </summary>
    public string detail { get; set; }
}
