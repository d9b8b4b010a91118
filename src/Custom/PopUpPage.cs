using CommunityToolkit.Maui.Views;

namespace QuaneTor.Custom;

/// <summary>
/// popup informasi: gambar (bisa diketuk menuju url), isi pesan dan konten tambahan
/// </summary>
public class PopUpPage : Popup
{
    private readonly string _urlTarget;

    public PopUpPage(PopupType tipe, string imageUrl, string urlTarget, string isiPesan, object content)
    {
        _urlTarget = urlTarget;
        var layout = new VerticalStackLayout
        {
            Padding = 16,
            Spacing = 12,
            BackgroundColor = Colors.White
        };

        if (!string.IsNullOrEmpty(imageUrl))
        {
            var gambar = new Image
            {
                Source = imageUrl,
                Aspect = Aspect.AspectFit
            };
            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += BukaUrlTarget;
            gambar.GestureRecognizers.Add(tapGesture);
            layout.Children.Add(gambar);
        }

        if (!string.IsNullOrEmpty(isiPesan))
        {
            layout.Children.Add(new Label
            {
                Text = isiPesan,
                FontAutoScalingEnabled = false,
                LineBreakMode = LineBreakMode.WordWrap
            });
        }

        // Only a view can be shown; any other content object is ignored.
        if (content is View konten)
        {
            layout.Children.Add(konten);
        }

        switch (tipe)
        {
            case PopupType.YesNo:
                var tombol = new Grid { ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(), new ColumnDefinition()), ColumnSpacing = 8 };
                var btnTidak = new Button { Text = "Tidak" };
                btnTidak.Clicked += (s, e) => Close(false);
                var btnYa = new Button { Text = "Ya" };
                btnYa.Clicked += (s, e) => Close(true);
                tombol.Add(btnTidak, 0, 0);
                tombol.Add(btnYa, 1, 0);
                layout.Children.Add(tombol);
                break;

            default:
                var btnTutup = new Button { Text = "Tutup" };
                btnTutup.Clicked += (s, e) => Close(true);
                layout.Children.Add(btnTutup);
                break;
        }

        Content = layout;
    }

    private async void BukaUrlTarget(object sender, TappedEventArgs e)
    {
        if (!string.IsNullOrEmpty(_urlTarget))
        {
            await Launcher.Default.TryOpenAsync(_urlTarget);
        }
        Close(true);
    }
}
