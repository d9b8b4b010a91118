/*
 * A CollectionView with a bindable enumerable that opens an article detail page when a Frame in
 * its items is tapped. The tap handler takes the article id from the Frame's ClassId and the
 * category from the ClassId of its Grid or CachedImage content, fetches the article and pushes a
 * detail page.
 */
using QuaneTor.Handlers;
using QuaneTor.Helpers;
using QuaneTor.Models;
using QuaneTor.Pages.ArtikelPromosi;
using QuaneTor.Services;
using System.Text.Json;

namespace QuaneTor.Custom;

public partial class CarouselListWithIndicator : CollectionView
{
	/// <summary>
	/// Binds two-way by default; the default value is null.
	/// </summary>
	public static readonly BindableProperty ItemDataSourceProperty = BindableProperty.Create
							(nameof(ItemDataSource), typeof(System.Collections.IEnumerable), typeof(CarouselListWithIndicator), null, BindingMode.TwoWay, null);

	public CarouselListWithIndicator()
	{
		InitializeComponent();
		// Queued on the main thread so that a value set after construction, such as from XAML, can
		// become the BindingContext; if it is still null, the context is left as it is.
		MainThread.BeginInvokeOnMainThread(() => { if (this.ItemDataSource is not null) this.BindingContext = this.ItemDataSource; });
	}

    public System.Collections.IEnumerable ItemDataSource
    {
        get => (System.Collections.IEnumerable)GetValue(ItemDataSourceProperty);
        set => SetValue(ItemDataSourceProperty, value);
    }
	void Navigasidetailartikel(object sender, TappedEventArgs e)
	{
		string idartikel = "";
		string kategori = "";
		if (sender is Frame frame)
		{
			idartikel = frame.ClassId;

			if (frame.Content is Grid)
			{
				if (frame.Content is Grid grid) kategori = grid.ClassId;
			}
			else if (frame.Content is FFImageLoading.Maui.CachedImage img)
			{
				if (img is FFImageLoading.Maui.CachedImage img1)
				{
					kategori = img1.ClassId;
					bool status = ValidasiInput.CompareOrdinalString(kategori, "promosi");
				}
			}

			// If either value is empty, nothing is fetched or pushed.
			if (!string.IsNullOrEmpty(idartikel) && !string.IsNullOrEmpty(kategori))
			{

				// The request is queued on the main thread so the tap handler returns without waiting
				// for it, and the detail page is pushed from the main thread.
				MainThread.InvokeOnMainThreadAsync(async () =>
				{
					ArikelPromosiServices services = new ArikelPromosiServices();
					ArtikelKesehatan detailArtikel = await services.Detailartikel(idartikel, kategori);
					if (detailArtikel is not null)
					{
						NavigationPageHandler.PushNavigationPage(new Detailartikelpage(detailArtikel) { ClassId = JsonSerializer.Serialize(detailArtikel) });
						return;
					}

					// Reached only when the fetch returned null, so the page receives null and
					// gets no serialized ClassId.
					NavigationPageHandler.PushNavigationPage(new Detailartikelpage(detailArtikel));
				});

			}
		}
	}
}
