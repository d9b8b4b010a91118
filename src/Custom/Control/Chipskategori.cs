namespace QuaneTor.Custom.Control;

/// <summary>
/// chip kategori artikel; ClassId berisi json kategori dan Content berupa Label nama kategori
/// </summary>
public class Chipskategori : Frame
{
    private readonly Label _label;

    public Chipskategori()
    {
        // Unselected look; the filter pages switch to DodgerBlue/White when a chip is selected.
        _label = new Label
        {
            TextColor = Colors.DodgerBlue,
            FontAutoScalingEnabled = false,
            FontSize = 12
        };
        Content = _label;
        BackgroundColor = Colors.Transparent;
        BorderColor = Colors.DodgerBlue;
        CornerRadius = 16;
        HasShadow = false;
        Padding = new Thickness(12, 6);
        Margin = new Thickness(4);
    }

    /// <summary>
    /// json kategori, disimpan di ClassId supaya bisa dibaca dari sender saat chip diketuk
    /// </summary>
    public string JsonTextContent
    {
        get => ClassId;
        set => ClassId = value;
    }

    /// <summary>
    /// nama kategori yang tampil
    /// </summary>
    public string TextLabel
    {
        get => _label.Text;
        set => _label.Text = value;
    }

    /// <summary>
    /// jarak label dari tepi chip
    /// </summary>
    public Thickness PaddingContent
    {
        get => Padding;
        set => Padding = value;
    }
}
