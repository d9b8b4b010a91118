namespace QuaneTor.Models;

/// <summary>
/// parameter detail satu artikel
/// </summary>
public class DetailArikelPreviewModels
{
    public string idartikel { get; set; }
    public string kategori { get; set; }
}
