/*
 * Code-behind for a horizontal stack layout control that exposes two bindable string properties,
 * Judul and Gambar, which pages can set directly or through data binding.
 */
namespace QuaneTor.Custom
{
    public partial class HeaderInformasi : Microsoft.Maui.Controls.HorizontalStackLayout
    {
        /// <summary>
        /// No default value is given, so Judul and Gambar stay null until something assigns or
        /// binds them.
        /// </summary>
        public static readonly BindableProperty JudulProperty = BindableProperty.Create(nameof(Judul), typeof(string), typeof(HeaderInformasi));
        public static readonly BindableProperty GambarProperty = BindableProperty.Create(nameof(Gambar), typeof(string), typeof(HeaderInformasi));

        public HeaderInformasi()
        {
            InitializeComponent();
        }

        public string Judul
        {
            get => (string)GetValue(JudulProperty);
            set => SetValue(JudulProperty, value);
        }

        public string Gambar
        {
            get => (string)GetValue(GambarProperty);
            set => SetValue(GambarProperty, value);
        }
    }
}
