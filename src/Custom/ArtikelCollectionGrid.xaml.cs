/*
 * Shows articles in a CollectionView with a two-way bindable source; tapping an item's Frame finds
 * the article whose id equals that Frame's ClassId and pushes a detail page for it.
 */
using QuaneTor.Handlers;
using QuaneTor.Models;
using QuaneTor.Pages.ArtikelPromosi;
using System.Collections;
using System.Text.Json;

namespace QuaneTor.Custom;

public partial class ArtikelCollectionGrid : CollectionView
{
    public ArtikelCollectionGrid()
    {
        InitializeComponent();
    }
    public static readonly BindableProperty ItemDataSourceProperty =
            BindableProperty.Create(nameof(ItemDataSource), typeof(IEnumerable), typeof(ArtikelCollectionGrid), default(IEnumerable), BindingMode.TwoWay);
    public IEnumerable ItemDataSource
    {
        get => (IEnumerable)GetValue(ItemDataSourceProperty);
        set => SetValue(ItemDataSourceProperty, value);
    }

    void Navigasidetailartikel(object sender, TappedEventArgs e)
    {
        // Only a tapped Frame with a non-empty ClassId is handled; any other sender is ignored.
        if (sender is Frame current_item && !string.IsNullOrEmpty(current_item.ClassId))
        {
            // The source must be a List<ArtikelKesehatan>; any other type throws on the cast.
            var detailartikel = ((List<ArtikelKesehatan>)ItemDataSource).FirstOrDefault(x => x.id == current_item.ClassId);

            if (detailartikel != null)
            {
                // Nothing is pushed when no id matches.
                NavigationPageHandler.PushNavigationPage(new Detailartikelpage(detailartikel)
                {
                    ClassId = JsonSerializer.Serialize<ArtikelKesehatan>(detailartikel)
                });
            }
        }
    }
}
