using SQLite;

namespace QuaneTor.Models;

/// <summary>
/// daftar server API yang disimpan di sqlite
/// </summary>
public class ServerAkses
{
    /// <summary>
    /// Row key, needed by sqlite Update and Delete.
    /// </summary>
    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }

    public string Nama { get; set; }

    /// <summary>
    /// alamat dasar API, diakhiri "/api/"
    /// </summary>
    public string Server { get; set; }

    /// <summary>
    /// server yang sedang dipakai
    /// </summary>
    public bool IsAktif { get; set; }
}
