/*
 * A CollectionView that holds a bindable ItemDataSource sequence and handles taps on its item
 * frames. A tap reads an id from the tapped Frame's ClassId and a name from the ClassId of the
 * Frame's VerticalStackLayout content, and pushes a page built from both.
 */
using System.Collections;
using QuaneTor.Models;

namespace QuaneTor.Custom;

public partial class PoliCollectionGrid : CollectionView
{
    /// <summary>
    /// The propertyChanged argument is default, so setting ItemDataSource only stores the value and
    /// runs no callback.
    /// </summary>
    public static readonly BindableProperty ItemDataSourceProperty = BindableProperty.Create(
         propertyName: nameof(ItemDataSource),
         returnType: typeof(IEnumerable),
         declaringType: typeof(PoliCollectionGrid),
         propertyChanged: default
    );

    public IEnumerable ItemDataSource
    {
        get => (IEnumerable)GetValue(ItemDataSourceProperty);
        set => SetValue(ItemDataSourceProperty, value);
    }

    public PoliCollectionGrid()
    {
        InitializeComponent();
    }

    private void Navigasidaftardokterpoli(object sender, TappedEventArgs e)
    {
        // This cast throws if the tap handler is attached to anything other than a Frame.
        var Controler = (Frame)sender;

        // Menemukan elemen id
        string id = Controler.ClassId;
        // The id sits on the Frame itself, while the name sits on its layout content.
        VerticalStackLayout verticalLayout = Controler.Content as VerticalStackLayout;
        string nama = verticalLayout.ClassId;


        // If either value is null or empty, no page is pushed.
        if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(nama))
        {
            PolidokterCareModels polidokterCareModels = new PolidokterCareModels
            {
                id = id,
                nama = nama
            };

            // PushAsync is not awaited, so the handler returns before navigation completes.
            Navigation.PushAsync(new Pages.Dokterdanpoli.Daftardokterdipoli(polidokterCareModels));
        }
    }
}
