using System.Globalization;
using System.Reflection;

namespace QuaneTor.Services;

public static class ConvertBase64
{
    #region informasi page

	/// <summary>
	/// Mendapatkan nama page aktif
	/// Tidak menerima input Microsoft.Maui.Controls.Page
	/// </summary>
	/// <param name="pagex"></param>
	/// <returns></returns>
	public static string GetCurrentPageName(this ContentPage pagex) 
	{
		var namapage = "";

		try 
		{
			var currentAssembly = typeof(ContentPage).GetTypeInfo().Assembly;
		}
		catch (Exception) 
		{
			return "";
		}
		return namapage;
	}

	#endregion

	#region string to base64

	/// <summary>
	/// Konvert string ke base64 string
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	public static string ToBase64FromString(this string value)
	{
		// UTF-8 bytes are encoded, so non-ASCII characters take several bytes each. A null value
		// throws.
		return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(value));
	}

	#endregion

	#region base64 to string

	/// <summary>
	/// konvert base64 string dan menyimpan ke file
	/// </summary>
	/// <param name="fileName"></param>
	/// <param name="serializedFile"></param>
	public static void ToStringFromBase64(string fileName, string serializedFile)
	{
		// File.Create truncates any existing file before decoding, so invalid base64 leaves an
		// empty file behind.
		using (var file = File.Create(fileName))
		{
			var bytes = Convert.FromBase64String(serializedFile);
			file.Write(bytes, 0, bytes.Length);
		}
	}

	#endregion

	#region image to base64
	
	/// <summary>
	/// konvert streams menjadi base64
	/// </summary>
	/// <param name="source"></param>
	/// <returns></returns>
	public static string ToBase64FromStream(this Stream source)
	{
		// Reading Length requires a seekable stream. The whole stream is read from its start,
		// however many reads it takes to fill the buffer.
		byte[] bytes = new byte[source.Length];
		source.Position = 0;
		source.ReadExactly(bytes);
		return Convert.ToBase64String(bytes);
	}

	#endregion

	#region cek ukuran file

	/// <summary>
	/// Index 0 is January, so a month number minus 1 selects its name.
	/// </summary>
	public static string[] Bulan = ["Januari", "Februari", "Maret", "April", "Mei", "Juni", "Juli",
		"Agustus", "September", "Oktober", "November", "Desember"];
	/// <summary>
	/// Monday comes first; ToTanggalHariIndonesia relies on this order when mapping DayOfWeek.
	/// </summary>
	public static string[] Hari = ["Senin", "Selasa", "Rabu", "Kamis", "Jum`at", "Sabtu", "Minggu"];


    /// <summary>
    /// cek hasil ukuran file yang di input
    /// </summary>
    /// <param name="fullPath"></param>
    /// <param name="docInfo"></param>
    /// <returns></returns>
    /// <exception cref="Exception"></exception>
    public static string IsFileSizeLarger(string fullPath,
	 Dictionary<string, long> docInfo)
	{
		// An empty result means the file is within its limit, or its extension is in none of the
		// three lists.
		string overSize = "";
		try
		{
			FileInfo fi = new FileInfo(fullPath);
			long fileSize = fi.Length;

			// Checks run in the order document, video, image; the first category over its limit
			// returns its message.
			if (Models.General.pdfExt.Contains(fi.Extension, StringComparer.OrdinalIgnoreCase))
			{
				// If the key is absent, FirstOrDefault yields a default pair with Value 0, so any
				// non-empty file is reported as too large. The same holds for "video" and
				// "gambar".
				long selectedVal = docInfo.Where(x => x.Key == "dokumen").FirstOrDefault().Value;
				if (fileSize > selectedVal)
				{
					return $"Ukuran {fi.Name} ({ByteToMegaByte(fileSize)}), ukuran maximal upload dokumen adalah {ByteToMegaByte(selectedVal)}";
				}
			}

			if (Models.General.videoExt.Contains(fi.Extension, StringComparer.OrdinalIgnoreCase))
			{
				long selectedVal = docInfo.Where(x => x.Key == "video").FirstOrDefault().Value;
				if (fileSize > selectedVal)
				{
					return $"Ukuran {fi.Name} ({ByteToMegaByte(fileSize)}), ukuran maximal upload video adalah {ByteToMegaByte(selectedVal)}";
				}
			}
			
			if (Models.General.imageExt.Contains(fi.Extension, StringComparer.OrdinalIgnoreCase))
			{
				long selectedVal = docInfo.Where(x => x.Key == "gambar").FirstOrDefault().Value;
				if (fileSize > selectedVal)
				{
					return $"Ukuran {fi.Name} ({ByteToMegaByte(fileSize)}), ukuran maximal upload photo adalah {ByteToMegaByte(selectedVal)}";
				}
			}
		}
		catch (Exception ex)
        {
			// Callers get a plain Exception carrying only the original message, for example the
			// missing-file text from FileInfo.Length.
			throw new Exception(ex.Message);
        }

		return overSize;
	}

	private static string ByteToMegaByte(this long source)
	{
		// Uses decimal megabytes: 2,500,000 bytes gives "2.5 Mb". The "#.##" format drops the
		// leading zero, so 500,000 gives ".5 Mb".
		decimal newVal = (decimal)source / 1000000;
		return $"{newVal:#.##} Mb";
	}

    #endregion


	#region picker

	/// <summary>
	/// Reads the last Frame child whose Content is a Picker. SelectedIndex 0..11 becomes "1".."12";
	/// no selection (-1) or no picker gives "0".
	/// </summary>
	public static string GetBulanValuePicker(this Grid source)
	{
		int value = 0;
		try
		{
			foreach (var item in source.Children.OfType<Frame>().ToList())
			{
				if (item.Content is Picker)
				{
					value = (item.Content as Picker).SelectedIndex + 1;
				}
			}
		}
		catch (Exception ex)
        {
			throw new Exception(ex.Message);
        }
		return value.ToString();
	}


	#endregion

	#region extension tanggal

	/// <summary>
	/// mendapatkan nama hari dalam bahasa indonesia
	/// </summary>
	/// <param name="param"></param>
	/// <returns></returns>
	public static string ToNamaHariIndonesia(this DateTime param)
	{ 
		// The id-ID culture gives the Indonesian day name regardless of the device culture.
		return param.ToString("dddd", new CultureInfo("id-ID")); 
	}

	/// <summary>
	/// Mendapatkan format tanggal Indonesia
	/// </summary>
	/// <param name="param"></param>
	/// <returns></returns>
	public static string ToTanggalHariIndonesia(this string param) 
	{
		// Parsing follows the current culture, so the string must be in a format that culture
		// accepts.
		DateTime date = Convert.ToDateTime(param);
		
		// DayOfWeek counts from Sunday = 0 while Hari starts at Monday. Adding 6 mod 7 maps Sunday
		// 0 to 6 "Minggu" and Monday 1 to 0 "Senin".
		var hari = Hari[(Convert.ToInt32(date.DayOfWeek) + 6) % 7];
		var tanggal = date.ToString("dd");
		var bulanNama = Bulan[Convert.ToInt32(date.ToString("MM")) - 1];
		var tahun = date.ToString("yyyy");
		var jam = date.ToString("HH");
		var menit = date.ToString("mm");
		var detik = date.ToString("ss");
		// Converting to Int16 drops the day's leading zero, so "05" prints as 5. The time stays
		// zero-padded 24-hour.
		return $"{hari}, {Convert.ToInt16(tanggal)} {bulanNama} {tahun} {jam}:{menit}:{detik}";
	}

	#endregion

	#region encode dan decode

	/// <summary>
	/// konvert string jadi base64
	/// </summary>
	/// <param name="plainText"></param>
	/// <returns></returns>
	public static string ToBase64Encode(this string plainText)
	{
		return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(plainText));
	}

	/// <summary>
	/// konvert base64 ke string
	/// </summary>
	/// <param name="base64EncodedData"></param>
	/// <returns></returns>
	public static string ToBase64Decode(this string base64EncodedData)
	{
		// Throws FormatException on invalid base64. The bytes are read as UTF-8, matching
		// ToBase64Encode.
		var base64EncodedBytes = Convert.FromBase64String(base64EncodedData);
		return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
	}

	#endregion

	#region extension outline entry

	/// <summary>
	/// ambil data text dari entry yang di outline
	/// </summary>
	/// <param name="mainGrid"></param>
	/// <returns></returns>
	public static string TextOutlineSearchEntry(this Grid mainGrid)
	{
		// Search variant: takes Frames with ZIndex -1 whose Content is a Grid with an Entry as its
		// first child. The last match wins; the result is "" when none match.
		string hasil = "";
		foreach (var item in mainGrid.Children.ToList())
		{
			if (item is Frame)
			{
				var cek = item as Frame;
				if (cek != null)
				{
					if (cek.ZIndex == -1)
					{
						var cekgrid = cek.Content as Grid;
						if (cekgrid != null)
						{
							var control = cekgrid.FirstOrDefault();
							if (control is Entry)
							{
								var entry = control as Entry;
								hasil = entry.Text;
							}
						}
					}
				}
			}
		}

		return hasil;
	}
	/// <summary>
	/// set data clas id dari control
	/// </summary>
	/// <param name="mainGrid"></param>
	/// <param name="value"></param>
	public static void SetClassIdOutlineEntry(this Grid mainGrid, string value)
	{
		// Plain variant: the Entry must be the Frame's Content directly, and every matching Frame
		// is updated.
		foreach (var item in mainGrid.Children.ToList())
		{
			if (item is Frame)
			{
				var cek = item as Frame;
				if (cek != null)
				{
					if (cek.ZIndex == -1)
					{
						var entry = cek.Content as Entry;
						if (entry != null)
						{
							entry.ClassId = value;
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// set data value dari control
	/// </summary>
	/// <param name="mainGrid"></param>
	/// <param name="value"></param>
	public static void SetValueOutlineEntry(this Grid mainGrid, string value)
	{
		foreach (var item in mainGrid.Children.ToList())
		{
			if (item is Frame)
			{
				var cek = item as Frame;
				if (cek != null)
				{
					if (cek.ZIndex == -1)
					{
						var entry = cek.Content as Entry;
						if (entry != null)
						{
							entry.Text = value;
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// ambil data date dari control
	/// </summary>
	/// <param name="mainGrid"></param>
	/// <returns></returns>
	public static DateTime DateOutlineEntry(this Grid mainGrid)
	{
		// Returns default(DateTime) when no ZIndex -1 Frame holds a DatePicker.
		DateTime hasil = new DateTime();
		foreach (var item in mainGrid.Children.ToList())
		{
			if (item is Frame)
			{
				var cek = item as Frame;
				if (cek != null)
				{
					if (cek.ZIndex == -1)
					{
						var dat = cek.Content as DatePicker;
						if (dat != null)
						{
							hasil = dat.Date ?? hasil;
						}
					}
				}
			}
		}

		return hasil;
	}
	/// <summary>
	/// ambil data text dari control
	/// </summary>
	/// <param name="mainGrid"></param>
	/// <returns></returns>
	public static string TextOutlineEntry(this Grid mainGrid)
	{
		string hasil = "";
		foreach (var item in mainGrid.Children.ToList())
		{
			if (item is Frame)
			{
				var cek = item as Frame;
				if (cek != null)
				{
					if (cek.ZIndex == -1)
					{
						var entry = cek.Content as Entry;
						if (entry != null)
						{
							hasil = entry.Text;
						}
					}
				}
			}
		}

		return hasil;
	}
	/// <summary>
	/// mandapatkan control dari parent
	/// </summary>
	/// <param name="mainGrid"></param>
	/// <returns></returns>
	public static Entry EntryOutlineObject(this Grid mainGrid)
	{
		// When nothing matches, a new Entry that is not in any layout is returned, never null.
		Entry hasil = new Entry();
		foreach (var item in mainGrid.Children.ToList())
		{
			if (item is Frame)
			{
				var cek = item as Frame;
				if (cek != null)
				{
					if (cek.ZIndex == -1)
					{
						var entry = cek.Content as Entry;
						if (entry != null)
						{
							hasil = entry;
						}
					}
				}
			}
		}

		return hasil;
	}
	/// <summary>
	/// mendapatkan data class id
	/// </summary>
	/// <param name="mainGrid"></param>
	/// <returns></returns>
	public static string GetClassIdOutlineEntrySearch(this Grid mainGrid)
	{
		string hasil = "";
		foreach (var item in mainGrid.Children.ToList())
		{
			if (item is Frame)
			{
				var cek = item as Frame;
				if (cek != null)
				{
					if (cek.ZIndex == -1)
					{
						var cekgrid = cek.Content as Grid;
						if(cekgrid != null)
						{
							var control = cekgrid.FirstOrDefault();
							if (control is Entry)
							{
								var entry = control as Entry;
								hasil= entry.ClassId;
							}
						}
						
					}
				}
			}
		}

		return hasil;
	}
	/// <summary>
	/// set data clas id 
	/// </summary>
	/// <param name="mainGrid"></param>
	/// <param name="value"></param>
	public static void SetClassIdOutlineEntrySearch(this Grid mainGrid, string value)
	{
		foreach (var item in mainGrid.Children.ToList())
		{
			if (item is Frame)
			{
				var cek = item as Frame;
				if (cek != null)
				{
					if (cek.ZIndex == -1)
					{
						var cekgrid = cek.Content as Grid;
                        if (cekgrid != null)
                        {
							var control = cekgrid.FirstOrDefault();
							if (control is Entry)
							{
								var entry = control as Entry;
								entry.ClassId = value;
							}
						}
                    }
				}
			}
		}
	}
    /// <summary>
    /// set value text ke control
    /// </summary>
    /// <param name="mainGrid"></param>
    /// <param name="value"></param>
    public static void SetValueOutlineEntrySearch(this Grid mainGrid, string value)
	{
		foreach (var item in mainGrid.Children.ToList())
		{
			if (item is Frame)
			{
				var cek = item as Frame;
				if (cek != null)
				{
					if (cek.ZIndex == -1)
					{
						var cekgrid = cek.Content as Grid;
						if (cekgrid != null)
						{
							var control = cekgrid.FirstOrDefault();
							if (control is Entry)
							{
								var entry = control as Entry;
								entry.Text = value;
							}
						}
					}
				}
			}
		}
	}

	#endregion

	#region class id to tag

	/// <summary>
	/// mengganti spasi dalam string jadi underscore
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	public static string ClassIdToTag(this string value)
    {
		// Null or empty input becomes "", so the result is never null.
		if (string.IsNullOrEmpty(value))
			return "";

		return value.Replace(" ", "_");
    }

    #endregion

}
