using QuaneTor.Models;
using System.Collections.ObjectModel;

namespace QuaneTor.Pages;

public partial class HalamanPelaporanPage : ContentPage
{
    public ObservableCollection<PelaporanDataModel> CarouselItems { get; } = new ObservableCollection<PelaporanDataModel>();

    public string isipesan { get; set; }

    // Dipanggil dari konstruktor, setelah InitializeComponent.
    private void SiapkanTemplatePesan()
    {
        // Each item shows its message text
        daftarinformasi.ItemTemplate = new DataTemplate(() =>
        {
            var label = new Label
            {
                Margin = new Thickness(0, 8),
                FontSize = 14,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            // Inside the template the path resolves against each PesanPelaporanModels item, not this
            // page's isipesan property.
            label.SetBinding(Label.TextProperty, new Binding("isipesan"));
            return label;
        });

        BindingContext = this;
    }
}
