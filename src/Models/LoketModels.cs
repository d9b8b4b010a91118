namespace QuaneTor.Models;

/// <summary>
/// loket antrean beserta jumlah antrean aktif dan letak ruangannya
/// </summary>
public class LoketModels
{
    /// <summary>
    /// DaftarLoket overwrites this with a fixed colour ("#212121") for every counter.
    /// </summary>
    public string kdAntrean { get; set; }

    /// <summary>
    /// Must not be null: DaftarLoket strips the word "Antrean" from it.
    /// </summary>
    public string namaAntrean { get; set; }

    /// <summary>
    /// nama gedung, dipakai sebagai parameter MonitoringAntrian
    /// </summary>
    public string gedung { get; set; }

    /// <summary>
    /// letak ruangan loket
    /// </summary>
    public string lokasi { get; set; }

    /// <summary>
    /// jumlah antrean yang masih menunggu
    /// </summary>
    public int jumlahAntrean { get; set; }

    /// <summary>
    /// nomor yang sedang dipanggil dan nomor terakhir yang diambil ("-" bila belum ada)
    /// </summary>
    public string nomorDipanggil { get; set; }
    public string nomorTerakhir { get; set; }
}
