namespace QuaneTor.Models;

/// <summary>
/// kelas pelayanan; belum ada field yang dibaca aplikasi
/// </summary>
public class DetailJenisJasaPelayananModels
{
}
