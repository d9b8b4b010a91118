/*
 * Frame-based control exposing an icon string and a title string as bindable properties, so XAML
 * can bind them.
 */
namespace QuaneTor.Custom;

public partial class MenuButton : Frame
{
    /// <summary>
    /// Defaults to an empty string and binds two-way, so values set on the control flow back to the
    /// bound source.
    /// </summary>
    public static readonly BindableProperty MenuIconProperty =
        BindableProperty.Create(nameof(MenuIcon), typeof(string), typeof(MenuButton), "", BindingMode.TwoWay);

    public static readonly BindableProperty MenuTitleProperty =
        BindableProperty.Create(nameof(MenuTitle), typeof(string), typeof(MenuButton), "", BindingMode.TwoWay);

    public MenuButton()
    {
        // Loads the paired XAML layout; it must run before any child elements are used.
        InitializeComponent();
    }

    public string MenuIcon
    {
        get => (string)GetValue(MenuIconProperty);
        set => SetValue(MenuIconProperty, value);
    }

    public string MenuTitle
    {
        get => (string)GetValue(MenuTitleProperty);
        set => SetValue(MenuTitleProperty, value);
    }
}
