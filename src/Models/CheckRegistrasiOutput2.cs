namespace QuaneTor.Models;

/// <summary>
/// data pasien yang ditampilkan di halaman konfirmasi pendaftaran; noKartu bisa berisi nomor kartu
/// BPJS atau nama perusahaan penjamin
/// </summary>
public class CheckRegistrasiOutput2 : CheckRegistrasiOutput
{
    public string namapenjamin { get; set; }
}
