// Stand-in for The49.Maui.BottomSheet (Detent, HeightDetent): not the real library; only the members this app uses.
namespace The49.Maui.BottomSheet;

/// <summary>A height the sheet can rest at.</summary>
public abstract class Detent : BindableObject
{
}

/// <summary>A detent of a fixed height.</summary>
[ContentProperty(nameof(Height))]
public class HeightDetent : Detent
{
    public static readonly BindableProperty HeightProperty =
        BindableProperty.Create(nameof(Height), typeof(double), typeof(HeightDetent), 0d);

    public double Height
    {
        get => (double)GetValue(HeightProperty);
        set => SetValue(HeightProperty, value);
    }
}
