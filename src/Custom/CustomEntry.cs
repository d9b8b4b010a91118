/*
 * Extends the platform text entry with six bindable appearance values: corner radius, border
 * thickness and color, padding, and a custom height and width. Each property reads and writes
 * through its static BindableProperty, so values from markup, styles or bindings share one store;
 * this class only holds the values.
 */
namespace QuaneTor.Custom
{
    public sealed class CustomEntry : Entry
    {
        public int CornerRadius
        {
            get => (int)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public int BorderThicknes
        {
            get => (int)GetValue(BorderThicknesProperty);
            set => SetValue(BorderThicknesProperty, value);
        }

        public int HeightCustom
        {
            get => (int)GetValue(HeightCustomProperty);
            set => SetValue(HeightCustomProperty, value);
        }

        public double WidthCustom
        {
            get => (double)GetValue(WidthCustomProperty);
            set => SetValue(WidthCustomProperty, value);
        }

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public Thickness Padding
        {
            get => (Thickness)GetValue(PaddingProperty);
            set => SetValue(PaddingProperty, value);
        }

        /// <summary>
        /// Registered with TwoWay as the default mode, so a binding without an explicit mode also
        /// sends changes made on the control back to its source.
        /// </summary>
        public static BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(int),
            typeof(CustomEntry), 0, BindingMode.TwoWay);

        public static BindableProperty BorderThicknesProperty =
            BindableProperty.Create(nameof(BorderThicknes), typeof(int),
            typeof(CustomEntry), 0, BindingMode.TwoWay);

        public static BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color),
            typeof(CustomEntry), Colors.Transparent, BindingMode.TwoWay);

        /// <summary>
        /// Defaults to a uniform 8 on every side when nothing sets it.
        /// </summary>
        public static BindableProperty PaddingProperty =
            BindableProperty.Create(nameof(Padding), typeof(Thickness),
            typeof(CustomEntry), new Thickness(8), BindingMode.TwoWay);

        public static BindableProperty HeightCustomProperty =
            BindableProperty.Create(nameof(HeightCustom), typeof(int),
            typeof(CustomEntry), 0, BindingMode.TwoWay);

        /// <summary>
        /// The 0d literal keeps the default a double to match the declared type; a plain 0 would
        /// box as int and be rejected at creation.
        /// </summary>
        public static BindableProperty WidthCustomProperty =
            BindableProperty.Create(nameof(WidthCustom), typeof(double),
            typeof(CustomEntry), 0d, BindingMode.TwoWay);

    }
}
