using QuaneTor.Models;
using System.IO.Compression;

namespace QuaneTor.Services;
/// <summary>
/// lokasi berkas campuran dalam zip
/// </summary>
public class KompresiFile
{
    /// <summary>
    /// membuat lokasi file zip di cache untuk pdf + photo campuran
    /// </summary>
    /// <param name="source"></param>
    /// <param name="jenislaporan"></param>
    /// <returns></returns>
    public static string KompresKeZip(List<BerkasPendukungModelsFull> source, PembayaranPasienModels jenislaporan)
    {
		// An empty list yields "" instead of a path.
		if(source.Count == 0)
        {
			return "";
        }

		// The name is a timestamp, the first 10 hex digits of a Guid and the trimmed menu name.
		// Only the path is built; no file is written.
		string GenerateNameFile() { 
			return $"{DateTime.Now.ToString("yyyyMMddHHmmss")}-{Guid.NewGuid().ToString().Replace("-", "").Substring(0, 10)}-{jenislaporan.namaMenu.Trim()}.zip";
		}

		var namafile = GenerateNameFile();
		var tempCache = FileSystem.Current.CacheDirectory;
		var lokasi_pembuatan = tempCache + "/" + namafile;

		return lokasi_pembuatan;
	}
}
