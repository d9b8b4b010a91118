/*
 * Extends WebView with one bindable string, Uri. It defaults to null and binds one way, from the
 * source to the view.
 */
namespace QuaneTor.Custom.Control
{
    public class PdfJsWebView : WebView
    {
        public static readonly BindableProperty UriProperty =
            BindableProperty.Create(
                propertyName: nameof(Uri),
                returnType: typeof(string),
                declaringType: typeof(PdfJsWebView),
                defaultValue: default(string),
                defaultBindingMode: BindingMode.OneWay);

        public string Uri
        {
            get => (string)GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }
    }
}
