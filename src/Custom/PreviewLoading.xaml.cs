using CommunityToolkit.Maui.Views;

namespace QuaneTor.Custom;

/// <summary>
/// popup loading dengan teks keterangan
/// </summary>
public partial class PreviewLoading : Popup
{
    /// <summary>
    /// The label binds to Text, so changing it while the popup is open updates the message.
    /// </summary>
    public static readonly BindableProperty TextProperty =
        BindableProperty.Create(nameof(Text), typeof(string), typeof(PreviewLoading), "Mohon menunggu");

    public static readonly BindableProperty TitleColorProperty =
        BindableProperty.Create(nameof(TitleColor), typeof(Color), typeof(PreviewLoading), Colors.Black);

    public static readonly BindableProperty LoadingColorProperty =
        BindableProperty.Create(nameof(LoadingColor), typeof(Color), typeof(PreviewLoading), Colors.DodgerBlue);

    private bool _isOpen;

    public PreviewLoading()
    {
        InitializeComponent();
    }

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    /// <summary>
    /// warna teks
    /// </summary>
    public Color TitleColor
    {
        get => (Color)GetValue(TitleColorProperty);
        set => SetValue(TitleColorProperty, value);
    }

    /// <summary>
    /// warna indikator loading
    /// </summary>
    public Color LoadingColor
    {
        get => (Color)GetValue(LoadingColorProperty);
        set => SetValue(LoadingColorProperty, value);
    }

    /// <summary>
    /// true menampilkan popup di halaman utama, false menutupnya
    /// </summary>
    public bool IsOpen
    {
        get => _isOpen;
        set
        {
            _isOpen = value;
            // Callers set this from Task.Run, so showing and closing are queued on the main thread,
            // in the order they were set.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                if (value)
                {
                    Microsoft.Maui.Controls.Application.Current?.MainPage?.ShowPopup(this);
                }
                else
                {
                    Close();
                }
            });
        }
    }
}
