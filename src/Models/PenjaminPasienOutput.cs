namespace QuaneTor.Models;

/// <summary>
/// penjamin (perusahaan asuransi) pasien
/// </summary>
public class PenjaminPasienOutput
{
    public string namaPenjamin { get; set; }
}
