using SQLite;

namespace QuaneTor.Models;

/// <summary>
/// pasien aktif yang disimpan di sqlite; belum ada field data pasien yang dibaca aplikasi
/// </summary>
public class DataPasienModels
{
    /// <summary>
    /// Row key, needed by sqlite Update and Delete.
    /// </summary>
    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }
}
