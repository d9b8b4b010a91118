namespace QuaneTor.Models;

/// <summary>
/// kontak rumah sakit
/// </summary>
public class KontakfaskesModels
{
    public string kontak { get; set; }
    public string icon { get; set; }
    public string title { get; set; }
}
