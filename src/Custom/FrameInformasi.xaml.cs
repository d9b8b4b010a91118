/*
 * Fetches headline announcements, stores the type-99 entry's thumbnail, body and icon in static
 * General fields, and lists the entries typed below 90 in colInfo.
 */
using QuaneTor.Models;
using QuaneTor.Services;

namespace QuaneTor.Custom;

public partial class FrameInformasi : ContentView
{
	public FrameInformasi()
	{
		InitializeComponent();
		// Runs on the main thread, so colInfo.ItemsSource is assigned on the UI thread;
		// exceptions rethrown here are never observed by the constructor.
		MainThread.InvokeOnMainThreadAsync(LoadInformasiHeadline);
	}
	private readonly ReservasiServices _services = new ReservasiServices();

	private async Task LoadInformasiHeadline()
	{
		try
		{
			var chekInfos = await _services.InformasiHeadline();
			// Null and empty results both throw, and the catch below rethrows only the message.
			if (chekInfos is null)
			{
				throw new Exception("no data found");
			}
			if (chekInfos.Count == 0)
			{
				throw new Exception("no data found");
			}
			colInfo.ItemsSource = null;
			List<PengumumanModels> dummies = new List<PengumumanModels>();
			foreach (var mmore in chekInfos)
			{
				// If several entries have type 99, the last one's values stay in General.
				if (mmore.tipePesan == 99)
				{
					General.UrlPengumumanTerkini = mmore.thumbnail;
					General.ObjectAffectedPengumuman = mmore.isiPengumuman;
					General.UrlPengumumanTarget = mmore.icon;
				}
				else if (mmore.tipePesan < 90)
				{
					// Types 90 to 98 and above 99 are neither listed nor stored.
					dummies.Add(mmore);
				}
			}
			colInfo.ItemsSource = dummies;
		}
		catch (Exception ex)
		{
			throw new Exception(ex.Message);
		}
	}
}
