/*
 * A grid header holding two two-way bindable values, JudulHalaman text (default empty) and a
 * WarnaBackground color (default black); its tap handler pops the current page off the main page's
 * navigation stack.
 */
using System.CodeDom.Compiler;
namespace QuaneTor.Custom;

public partial class BackButtonBorderless : Grid
{
    public static readonly BindableProperty JudulHalamanProperty = BindableProperty.Create(
       nameof(JudulHalaman),
       typeof(string),
       typeof(BackButtonBorderless),
       string.Empty,
       BindingMode.TwoWay);

    public static readonly BindableProperty WarnaBackgroundProperty = BindableProperty.Create(
         nameof(WarnaBackground),
         typeof(Color),
         typeof(BackButtonBorderless),
         Colors.Black,
         BindingMode.TwoWay);
    public BackButtonBorderless()
    {
        InitializeComponent();
    }
    private void CloseCurrentPage(object sender, TappedEventArgs eventArgs)
    {
        // The pop is not awaited, so the handler returns at once; with no current application or
        // main page, the null-conditional chain does nothing.
        Application.Current?.MainPage?.Navigation.PopAsync();
    }

    public string JudulHalaman
    {
        get => (string)GetValue(JudulHalamanProperty);
        set => SetValue(JudulHalamanProperty, value);
    }

    public Color WarnaBackground
    {
        get => (Color)GetValue(WarnaBackgroundProperty);
        set => SetValue(WarnaBackgroundProperty, value);
    }
}
