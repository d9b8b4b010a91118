namespace QuaneTor.Models;

/// <summary>
/// Amplop jawaban API: code "200" berarti berhasil, result berisi data atau pesan error
/// </summary>
public class MetaData
{
    /// <summary>
    /// kode status dari server, dibandingkan sebagai string
    /// </summary>
    public string code { get; set; }

    /// <summary>
    /// Deserialized as a JsonElement, whose ToString gives the plain text of a string value and
    /// the raw JSON of an array or object.
    /// </summary>
    public object result { get; set; }
}
