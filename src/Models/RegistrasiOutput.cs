namespace QuaneTor.Models;

/// <summary>
/// hasil pendaftaran pasien
/// </summary>
public class RegistrasiOutput
{
    public string kodeBooking { get; set; }
}
