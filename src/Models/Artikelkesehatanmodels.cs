namespace QuaneTor.Models;

/// <summary>
/// pembungkus daftar artikel dari server
/// </summary>
public class Artikelkesehatanmodels
{
    public List<ArtikelKesehatan> artikel_kesehatan { get; set; }
}
