/*
 * Defines a bottom sheet with a bindable int DetentHeight that defaults to 300, so the height can
 * be set from XAML or a binding.
 */
using The49.Maui.BottomSheet;

namespace QuaneTor.Custom;

public partial class BottomSheetEmpty : BottomSheet
{
    public static readonly BindableProperty DetentHeightProperty =
        BindableProperty.Create(
            nameof(DetentHeight),
            typeof(int),
            typeof(BottomSheetEmpty),
            300);

    public BottomSheetEmpty()
    {
        InitializeComponent();
    }

    public int DetentHeight
    {
        // The stored value is unboxed to int; the int default of 300 keeps this cast valid before
        // any value is set.
        get => (int)GetValue(DetentHeightProperty);
        set => SetValue(DetentHeightProperty, value);
    }
}
