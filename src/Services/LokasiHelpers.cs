/*
 * Reads the device position once at medium accuracy with a ten-second timeout. It returns a
 * dictionary with one entry keyed by the latitude text whose value is the longitude text. On
 * failure the dictionary holds an "Error" entry with the exception message, and it is empty when
 * no location comes back.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Devices.Sensors;

namespace QuaneTor.Services;
public class LokasiHelpers
{
    public static async Task<Dictionary<string, string>> GetLatLongUserDefLocation() 
    {
        Dictionary<string, string> hasil = new Dictionary<string, string>();

        try
        {
            var cts = new CancellationTokenSource();
            var request = new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(10));
            var location = await Geolocation.Default.GetLocationAsync(request, cts.Token);
            if (location != null)
            {
                hasil.Add(location.Latitude.ToString(), location.Longitude.ToString());
            }

        }
        catch (Exception ex) 
        {
            hasil.Add("Error", ex.Message);
            return hasil;
        }

        return await Task.FromResult(hasil);
    }
}
