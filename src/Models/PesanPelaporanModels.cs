namespace QuaneTor.Models;

/// <summary>
/// satu butir syarat dan ketentuan pelaporan
/// </summary>
public class PesanPelaporanModels
{
    public string isipesan { get; set; }
}
