namespace QuaneTor.Models;

/// <summary>
/// menu laman utama mobile; belum ada field yang dibaca aplikasi
/// </summary>
public class MenuBerandaMobileModels
{
}
