namespace QuaneTor.Models;

/// <summary>
/// ketersediaan tempat tidur per ruang dan kelas
/// </summary>
public class Infobedmonitoringmodels
{
    public string kodekelas { get; set; }
    public string namakelas { get; set; }
    public string namaruang { get; set; }
    public string deskkelas { get; set; }

    /// <summary>
    /// Display text only, so the counts are kept as sent (strings).
    /// </summary>
    public string kapasitas { get; set; }
    public string tersedia { get; set; }
    public string terisi { get; set; }
    public string lastupdate { get; set; }
}
