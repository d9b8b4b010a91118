/*
 * A Grid-based control that loads its XAML, passes the dtBulanLahir element to
 * TanggalanOutput.DaftarBulan, and exposes a two-way bindable Title string.
 */
using QuaneTor.Models;

namespace QuaneTor.Custom;

public partial class BulanPicker : Grid
{

    /// <summary>
    /// Because the default mode is TwoWay, changes to Title flow back to a bound source without
    /// each binding naming a mode; with no default value, Title starts null.
    /// </summary>
    public static readonly BindableProperty TitleProperty =
        BindableProperty.Create(
            nameof(Title),
            typeof(string),
            typeof(BulanPicker),
            defaultBindingMode: BindingMode.TwoWay
        );

    public BulanPicker()
    {
        InitializeComponent();
        // This must follow InitializeComponent, because dtBulanLahir is only assigned when the
        // XAML loads.
        TanggalanOutput.DaftarBulan(dtBulanLahir);
    }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }
}
