using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace QuaneTor.Custom
{
    public partial class HeaderPageBoxWithSearch : Grid
    {
        /// <summary>
        /// Specifies the background image of the object.
        /// </summary>
        public static readonly BindableProperty LatarProperty =
                 BindableProperty.Create("GambarLatar", typeof(string), typeof(HeaderPageBoxWithSearch), null, BindingMode.TwoWay);

        /// <summary>
        /// The height of the background.
        /// </summary>
        public static readonly BindableProperty TinggiProperty =
                 BindableProperty.Create("TinggiLatar", typeof(int), typeof(HeaderPageBoxWithSearch), 150, BindingMode.TwoWay);

        /// <summary>
        /// The title page.
        /// </summary>
        public static readonly BindableProperty TitleProperty =
                 BindableProperty.Create("TitlePage", typeof(string), typeof(HeaderPageBoxWithSearch), "", BindingMode.TwoWay);

        /// <summary>
        /// The sub title page.
        /// </summary>
        public static readonly BindableProperty SubTitleProperty =
                 BindableProperty.Create("SubTitlePage", typeof(string), typeof(HeaderPageBoxWithSearch), "", BindingMode.TwoWay);

        /// <summary>
        /// The aspect of the background image.
        /// </summary>
        public static readonly BindableProperty AspekGambarProperty =
                 BindableProperty.Create("AspekGambar", typeof(Aspect), typeof(HeaderPageBoxWithSearch), Aspect.Fill, BindingMode.TwoWay);

        /// <summary>
        /// Both back-button flags default to false, so no back button shows unless a page turns one
        /// on. The two flags are independent, so setting both shows the framed arrow and the plain
        /// arrow together.
        /// </summary>
        public static readonly BindableProperty BackButtonBorderlessProperty =
                 BindableProperty.Create("IsBackButtonBorderless", typeof(bool), typeof(HeaderPageBoxWithSearch), false, BindingMode.TwoWay);

        /// <summary>
        /// Controls the white 36×36 frame with corner radius 20, which holds the arrow centred
        /// inside it.
        /// </summary>
        public static readonly BindableProperty BackButtonBorderedProperty =
                 BindableProperty.Create("IsBackButtonBordered", typeof(bool), typeof(HeaderPageBoxWithSearch), false, BindingMode.TwoWay);

        /// <summary>
        /// Defaults to transparent, so the back arrow stays invisible until a colour is set, even
        /// when one of the back-button flags is true.
        /// </summary>
        public static readonly BindableProperty WarnaTombolProperty =
                 BindableProperty.Create("WarnaTombol", typeof(Color), typeof(HeaderPageBoxWithSearch), Colors.Transparent, BindingMode.TwoWay);

        public HeaderPageBoxWithSearch()
        {
            // This must run before any binding can resolve, because the XAML bindings reference
            // this control by the name given in the markup.
            InitializeComponent();
        }

        /// <summary>
        /// Method to close the current page
        /// </summary>
        /// <param name="sender">Accepts the sender of the close event</param>
        /// <param name="eventArgs">Accepts the event argurments of the close event</param>
        private void CloseCurrentPage(object sender, TappedEventArgs eventArgs)
        {
            // The pop is not awaited, so the tap handler returns at once. If there is no current
            // application, main page or navigation object, the null checks make the tap do
            // nothing.
            Application.Current?.MainPage?.Navigation?.PopAsync();
        }

        /// <summary>
        /// Gets or sets the URL of the background image.
        /// </summary>
        public string GambarLatar
        {
            // The XAML passes this string straight to the background image source, so null shows
            // no image.
            get { return (string)GetValue(LatarProperty); }
            set { SetValue(LatarProperty, value); }
        }

        /// <summary>
        /// Gets or sets the height of the background.
        /// </summary>
        public int TinggiLatar
        {
            get { return (int)GetValue(TinggiProperty); }
            set { SetValue(TinggiProperty, value); }
        }

        /// <summary>
        /// Gets or sets the title of the page.
        /// </summary>
        public string TitlePage
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the subtitle of the page
        /// </summary>
        public string SubTitlePage
        {
            get { return (string)GetValue(SubTitleProperty); }
            set { SetValue(SubTitleProperty, value); }
        }

        /// <summary>
        /// Defaults to Fill, so the background image is stretched to the header's bounds unless
        /// another aspect is set.
        /// </summary>
        public Aspect AspekGambar
        {
            get { return (Aspect)GetValue(AspekGambarProperty); }
            set { SetValue(AspekGambarProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the back button is borderless.
        /// </summary>
        public bool IsBackButtonBorderless
        {
            get { return (bool)GetValue(BackButtonBorderlessProperty); }
            set { SetValue(BackButtonBorderlessProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the back button is bordered.
        /// </summary>
        public bool IsBackButtonBordered
        {
            get { return (bool)GetValue(BackButtonBorderedProperty); }
            set { SetValue(BackButtonBorderedProperty, value); }
        }

        /// <summary>
        /// Applies to both back-arrow variants, because each arrow binds its text colour here.
        /// </summary>
        public Color WarnaTombol
        {
            get { return (Color)GetValue(WarnaTombolProperty); }
            set { SetValue(WarnaTombolProperty, value); }
        }
    }
}
