using QuaneTor.Models;

namespace QuaneTor.Services;
/// <summary>
/// helpers untuk menyimpan data hasil pencarian data pasien yang sedang di input
/// </summary>
public static class DataPasienHelpers
{
    public static CheckRegistrasiOutput DataPasienTemp { get; set; } = new CheckRegistrasiOutput();

    /// <summary>
    /// konvert kata pertama jadi capital untuk setiap kata dalam string
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static string CapitalizeFirstChar(this string source)
    {
        // Words are joined by one space with none in front, so "budi  santoso" gives "Budi Santoso";
        // empty words (consecutive spaces) are skipped and an empty string gives "".
        string value = "";
        foreach (string item in source.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            value += $" {item[0].ToString().ToUpper()}{item.Substring(1, item.Length - 1).ToLower()}";
        }
        return value.TrimStart();

    }
}
