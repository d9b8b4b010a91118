namespace QuaneTor.Models;

/// <summary>
/// parameter pembuatan url bukti reservasi
/// </summary>
public class GenerateURLInput
{
    public string serverName { get; set; }
    public string kodeBooking { get; set; }
}
