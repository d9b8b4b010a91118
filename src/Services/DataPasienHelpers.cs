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
        // Every word is prefixed with a space, so "budi santoso" gives " Budi Santoso".
        // Consecutive spaces make an empty word, and item[0] then throws.
        string value = "";
        foreach (string item in source.Split(' '))
        {
            value += $" {item[0].ToString().ToUpper()}{item.Substring(1, item.Length - 1).ToLower()}";
        }
        return value;

    }
}
