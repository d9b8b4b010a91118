using SQLite;

namespace QuaneTor.Models;

/// <summary>
/// kategori artikel promosi dan edukasi, juga disimpan di sqlite sebagai kategori terpilih
/// </summary>
public class KategoriberitapromkesModels
{
    /// <summary>
    /// Local row key for sqlite Update/Delete only. A category is identified by (target, id), so
    /// id alone cannot be the key; the server never sends this field.
    /// </summary>
    [PrimaryKey, AutoIncrement]
    public int IdLokal { get; set; }

    public int id { get; set; }
    public string nama { get; set; }

    /// <summary>
    /// "promosi" atau "edukasi"
    /// </summary>
    public string target { get; set; }
}
