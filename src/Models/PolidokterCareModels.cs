namespace QuaneTor.Models;

/// <summary>
/// data poliklinik
/// </summary>
public class PolidokterCareModels
{
    public string id { get; set; }
    public string nama { get; set; }

    /// <summary>
    /// Hex colour text such as "#FFF3E0"; XAML converts it when binding to a Color.
    /// </summary>
    public string warna_background { get; set; }
    public string warna_border { get; set; }
    public string warna_text { get; set; }
    public string link_foto { get; set; }
}
