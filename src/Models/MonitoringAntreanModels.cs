namespace QuaneTor.Models;

/// <summary>
/// nomor antrean yang sedang dipanggil per loket
/// </summary>
public class MonitoringAntreanModels
{
    /// <summary>
    /// The server sends "title:number"; MonitoringAntrian splits it into title and noAntrian.
    /// </summary>
    public string noAntrian { get; set; }
    public string title { get; set; }
}
