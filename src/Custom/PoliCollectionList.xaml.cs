/*
 * A collection view with a two-way bindable item source; tapping a frame opens a poli page built
 * from ClassId values on the frame and its grid.
 */
using System.Collections;
using QuaneTor.Models;
using QuaneTor.Pages.Dokterdanpoli;

namespace QuaneTor.Custom;

public partial class PoliCollectionList : CollectionView
{

    public PoliCollectionList()
    {
        InitializeComponent();
    }


    /// <summary>
    /// Registered for two-way binding with a null default.
    /// </summary>
    public static readonly BindableProperty ItemDataSourceProperty = BindableProperty.Create(nameof(ItemDataSource), typeof(IEnumerable), typeof(PoliCollectionList), default, BindingMode.TwoWay);
    public IEnumerable ItemDataSource
    {
        get { return (IEnumerable)GetValue(ItemDataSourceProperty); }
        set { SetValue(ItemDataSourceProperty, value); }
    }

    private void Navigasidaftardokterpoli(object sender, TappedEventArgs e)
    {
        // The frame's ClassId supplies the poli id; the cast throws if the sender is not a Frame.
        Frame Polid = (Frame)sender;
        string Polidclass = Polid.ClassId;

        // If Content is not a Grid, the name stays null and nothing opens.
        Grid polinama = Polid.Content as Grid;
        string polinameclass = polinama?.ClassId;

        if (!string.IsNullOrEmpty(Polidclass) && !string.IsNullOrEmpty(polinameclass))
        {
            Navigation.PushAsync(new Daftardokterdipoli(new PolidokterCareModels { id = Polidclass, nama = polinameclass }));
        }
    }
}
