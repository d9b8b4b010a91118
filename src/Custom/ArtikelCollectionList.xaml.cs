/*
 * Lets a tapped item open its article's detail page: the Frame's ClassId holds the article id and
 * its inner Grid's ClassId the category, and both must match an ArtikelKesehatan in
 * ItemDataSource.
 */
using QuaneTor.Handlers;
using QuaneTor.Models;
using QuaneTor.Pages.ArtikelPromosi;
using System.Text.Json;

namespace QuaneTor.Custom;

public partial class ArtikelCollectionList : CollectionView
{
    /// <summary>
    /// Binds two-way by default and starts as null.
    /// </summary>
    public static readonly BindableProperty ItemDataSourceProperty =
      BindableProperty.Create(nameof(ItemDataSource), typeof(System.Collections.IEnumerable), typeof(ArtikelCollectionList), null, BindingMode.TwoWay);

    public System.Collections.IEnumerable? ItemDataSource
    {
        get => (System.Collections.IEnumerable?)GetValue(ItemDataSourceProperty);
        set => SetValue(ItemDataSourceProperty, value);
    }

    public ArtikelCollectionList()
    {
        this.InitializeComponent();
    }

    private void Navigasidetailartikel(object? sender, TappedEventArgs e)
    {
        // Taps from anything but a Frame with a ClassId do nothing.
        if (sender is not Frame current_item || string.IsNullOrEmpty(current_item.ClassId)) return;
        var kategori = (current_item.Content as Grid)?.ClassId;

        // Nothing happens if ItemDataSource is null or no item matches; Cast throws if an item is
        // not ArtikelKesehatan.
        if (ItemDataSource?.Cast<ArtikelKesehatan>().ToList().FirstOrDefault(x => x.id == current_item.ClassId && x.kategori == kategori) is ArtikelKesehatan selectedart)
            NavigationPageHandler.PushNavigationPage(new Detailartikelpage(selectedart)
            {
                ClassId = JsonSerializer.Serialize(selectedart)
            });

    }
}
