/*
 * Provides a StackLayout-based carousel with a bindable item collection and an empty-state text.
 * After the XAML loads, the constructor queues a main-thread step that makes the collection the
 * binding context if it is set by then. Tapping an item Frame finds the article whose id matches
 * the Frame's ClassId and pushes a detail page for it.
 */
using QuaneTor.Handlers;
using QuaneTor.Models;
using QuaneTor.Pages.ArtikelPromosi;
using System.CodeDom.Compiler;
using System.Collections;
using System.Text.Json;

namespace QuaneTor.Custom;

public partial class CarouselHeadlineWithIndicator : StackLayout
{
    public static readonly BindableProperty ItemDataSourceProperty =
        BindableProperty.Create(
            "ItemDataSource",
            typeof(IEnumerable),
            typeof(CarouselHeadlineWithIndicator));

    /// <summary>
    /// The default text holds unless a caller sets this property.
    /// </summary>
    public static readonly BindableProperty TextEmptySourceProperty =
        BindableProperty.Create(
            "TextEmptySource",
            typeof(string),
            typeof(CarouselHeadlineWithIndicator),
            "Tidak ada data terbaru");

    public CarouselHeadlineWithIndicator()
    {
        this.InitializeComponent();
        // Deferring the check lets values assigned after construction be seen; if the collection
        // is still null then, the binding context is left as it was.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            if (ItemDataSource != null)
            {
                BindingContext = ItemDataSource;
            }
        });
    }


    public IEnumerable ItemDataSource
    {
        get => (IEnumerable)GetValue(ItemDataSourceProperty);
        set => SetValue(ItemDataSourceProperty, value);
    }

    public string TextEmptySource
    {
        get => (string)GetValue(TextEmptySourceProperty);
        set => SetValue(TextEmptySourceProperty, value);
    }

    void Navigasidetailartikel(object sender, TappedEventArgs eventArgs)
    {
        if (sender is Frame current_item)
        {
            if (!string.IsNullOrEmpty(current_item.ClassId))
            {
                // The cast requires the collection to be a List<ArtikelKesehatan>; any other
                // IEnumerable throws InvalidCastException.
                ArtikelKesehatan? detail_artikel_by_id = ((List<ArtikelKesehatan>)ItemDataSource).FirstOrDefault(x => x.id == current_item.ClassId);
                if (detail_artikel_by_id is not null)
                {
                    // The page gets the article object and also carries its JSON serialization in
                    // ClassId.
                    NavigationPageHandler.PushNavigationPage(new Detailartikelpage(detail_artikel_by_id)
                    {
                        ClassId = JsonSerializer.Serialize(detail_artikel_by_id)
                    });
                }
            }
        }
    }
}
