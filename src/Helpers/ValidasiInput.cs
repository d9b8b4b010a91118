using System.Text.RegularExpressions;
using QuaneTor.Services;

namespace QuaneTor.Helpers;

/// <summary>
/// fungsi bantu validasi dan pencocokan inputan
/// </summary>
public static class ValidasiInput
{
    /// <summary>
    /// cek apakah source mengandung value, tanpa membedakan huruf besar dan kecil
    /// </summary>
    public static bool CompareOrdinalString(string source, string value)
    {
        // An empty value matches everything, so an empty search lists all items.
        if (string.IsNullOrEmpty(value)) return true;
        if (string.IsNullOrEmpty(source)) return false;
        return source.Contains(value, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// cek format email, contoh nama@domain.com
    /// </summary>
    public static bool EmailValidasi(string email)
    {
        if (string.IsNullOrEmpty(email)) return false;
        // Same pattern as the other report submit in HalamanPelaporanPage.
        return Regex.IsMatch(email, @"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,3})+)$");
    }

    /// <summary>
    /// nilai dari server yang kosong (null) jadi string kosong sebelum di-binding
    /// </summary>
    public static string ValidateBindingValue(string value)
    {
        return value ?? string.Empty;
    }

    /// <summary>
    /// decode isi html yang di-encode base64 (UTF-8) jadi string
    /// </summary>
    public static string ValidateHtmlEncodeBase64ToString(string value)
    {
        if (string.IsNullOrEmpty(value)) return string.Empty;
        return value.ToBase64Decode();
    }
}
