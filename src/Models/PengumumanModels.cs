namespace QuaneTor.Models;

/// <summary>
/// pengumuman dari server
/// </summary>
public class PengumumanModels
{
    /// <summary>
    /// 99 is the featured announcement; below 90 is listed.
    /// </summary>
    public int tipePesan { get; set; }
    public string thumbnail { get; set; }
    public string isiPengumuman { get; set; }
    public string icon { get; set; }
}
