/*
 * Stack layout whose content comes from its markup, with a bindable Title that has a fixed default
 * message.
 */
namespace QuaneTor.Custom;

public partial class EmptyCollection : VerticalStackLayout
{
    /// <summary>
    /// OneWay by default, so Title changes flow only from a bound source into this view.
    /// </summary>
    public static readonly BindableProperty TitleProperty =
        BindableProperty.Create(nameof(Title), typeof(string), typeof(EmptyCollection), "Tidak ada data untuk ditampilkan", BindingMode.OneWay);
	public EmptyCollection()
	{
		InitializeComponent();
	}

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }
}
