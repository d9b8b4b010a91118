/*
 * Builds the visual for one uploaded-file row: a tappable frame that opens a preview and a trash
 * button that deletes the file, each tagged with the row's data through a ClassId binding.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace QuaneTor.Pages;
public partial class HalamanPelaporanPage : ContentPage
{
    object LoadDataTemplate() {
        var grid = new Grid();

        var tap = new TapGestureRecognizer();
        tap.Tapped += OpenPreviewFileUploaded;

        var frame = new Frame
        {
            Padding = new Thickness(10,10,10,10),
            Margin = new Thickness(0,3,0,3),
            GestureRecognizers =
                {
                    tap
                }
        };
        // One handler serves every row, so the bound ClassId is what ties a tapped frame to its
        // item.
        frame.SetBinding(ClassIdProperty, new Binding("filenya"));

        var label = new Label
        {
            HorizontalTextAlignment = TextAlignment.Start,
            HorizontalOptions = LayoutOptions.StartAndExpand
        };
        label.SetBinding(Label.TextProperty, new Binding("filename"));
        // No row or column is set, so label and button share one cell; their start and end
        // alignment keeps them apart.
        grid.Children.Add(label);

        var deleteButt = new ImageButton
        {
            Source = ImageSource.FromFile("tempatsampah"),
            HeightRequest = 20,
            WidthRequest = 20,
            HorizontalOptions = LayoutOptions.EndAndExpand,
        }; 
        deleteButt.Clicked += HapusBerkasSatuan;
        // Binding filenya.url into ClassId marks which file this button belongs to.
        deleteButt.SetBinding(ClassIdProperty, new Binding
        {
            Path="filenya.url"
        });
        grid.Children.Add(deleteButt);

        frame.Content = grid;
        return frame;
    }
}
