/*
 * A grid header with a two-way bindable TitlePage string; its tap handler pops the current page
 * off the main page's navigation stack.
 */
using System.CodeDom.Compiler;
namespace QuaneTor.Custom;

public partial class BackButtonOutline : Grid
{
    /// <summary>
    /// Registered as TitlePage, so bindings use that name even though the field is TitleProperty.
    /// </summary>
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(
        nameof(TitlePage),
        typeof(string),
        typeof(BackButtonOutline),
        string.Empty,
        BindingMode.TwoWay);

    public BackButtonOutline()
    {
        InitializeComponent();
    }
    private void CloseCurrentPage(object sender, TappedEventArgs eventArgs)
    {
        Application.Current?.MainPage?.Navigation.PopAsync();
    }

    public string TitlePage
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }
}
