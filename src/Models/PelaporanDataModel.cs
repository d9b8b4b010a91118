namespace QuaneTor.Models;

/// <summary>
/// item carousel pesan pelaporan
/// </summary>
public class PelaporanDataModel
{
    public string isipesan { get; set; }
}
