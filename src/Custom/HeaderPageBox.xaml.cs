/*
 * A page header for .NET MAUI, built as a Grid whose markup half is loaded by InitializeComponent
 * in the constructor. Eight bindable properties set its appearance: background image, height,
 * title, subtitle, image aspect, two back-button style flags and a button colour. Each CLR
 * property reads and writes its value through GetValue and SetValue. A tap handler pops the top
 * page off the current Shell navigation stack.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Layouts;

namespace QuaneTor.Custom;

public partial class HeaderPageBox : Grid, INotifyPropertyChanged
    { 
        #region <---DEKLARASI PROPERTY--->
        /// <summary>
        /// Each registration passes the CLR property name as a string, such as GambarLatar, so
        /// bindings and styles use that name and not the field name. Every property here defaults
        /// to two-way binding.
        /// </summary>
        public static readonly BindableProperty LatarProperty
                 = BindableProperty.Create("GambarLatar", typeof(string), typeof(HeaderPageBox), null, BindingMode.TwoWay);

        /// <summary>
        /// When no value is set, the height falls back to 150.
        /// </summary>
        public static readonly BindableProperty TinggiProperty
             = BindableProperty.Create("TinggiLatar", typeof(int), typeof(HeaderPageBox), 150, BindingMode.TwoWay);

        public static readonly BindableProperty TitleProperty
             = BindableProperty.Create("TitlePage", typeof(string), typeof(HeaderPageBox), "", BindingMode.TwoWay);

        public static readonly BindableProperty SubTitleProperty
             = BindableProperty.Create("SubTitlePage", typeof(string), typeof(HeaderPageBox), "", BindingMode.TwoWay);


        public static readonly BindableProperty AspekGambarProperty
            = BindableProperty.Create("AspekGambar", typeof(Aspect), typeof(HeaderPageBox), Aspect.Fill, BindingMode.TwoWay);

        /// <summary>
        /// The two back-button flags are independent bools, and each defaults to false.
        /// </summary>
        public static readonly BindableProperty BackButtonBorderlessProperty
            = BindableProperty.Create("IsBackButtonBorderless", typeof(bool), typeof(HeaderPageBox), false, BindingMode.TwoWay);

        public static readonly BindableProperty BackButtonBorderedProperty
            = BindableProperty.Create("IsBackButtonBordered", typeof(bool), typeof(HeaderPageBox), false, BindingMode.TwoWay);

        public static readonly BindableProperty WarnaTombolProperty
            = BindableProperty.Create("WarnaTombol", typeof(Color), typeof(HeaderPageBox), Colors.Transparent, BindingMode.TwoWay);
        #endregion <---END(DEKLARASI PROPERTY)--->
        public HeaderPageBox()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Runs on a tap. If no Shell is current or it has no Navigation, it does nothing;
        /// otherwise it awaits PopAsync to go back to the previous page.
        /// </summary>
        private async void CloseCurrentPage(object sender, TappedEventArgs eventArgs)
        {
            if (Shell.Current?.Navigation != null)
            {
                await Shell.Current?.Navigation.PopAsync();
            }
        }
        #region <---- PUBLIC PROPERTY --->
        public string GambarLatar
        {
            get => (string)GetValue(LatarProperty);
            set => SetValue(LatarProperty, value);
        }

        public int TinggiLatar
        {
            get => (int)GetValue(TinggiProperty);
            set => SetValue(TinggiProperty, value);
        }

        public string TitlePage
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string SubTitlePage
        {
            get => (string)GetValue(SubTitleProperty);
            set => SetValue(SubTitleProperty, value);
        }

        public Aspect AspekGambar
        {
            get => (Aspect)GetValue(AspekGambarProperty);
            set => SetValue(AspekGambarProperty, value);
        }

        public bool IsBackButtonBorderless 
        { 
            get => (bool)GetValue(BackButtonBorderlessProperty); 
            set => SetValue(BackButtonBorderlessProperty, value); 
        }
        public bool IsBackButtonBordered 
        { 
            get => (bool)GetValue(BackButtonBorderedProperty); 
            set => SetValue(BackButtonBorderedProperty, value); 
        }
        /// <summary>
        /// Defaults to Colors.Transparent until a colour is assigned.
        /// </summary>
        public Color WarnaTombol 
        { 
            get => (Color)GetValue(WarnaTombolProperty); 
            set => SetValue(WarnaTombolProperty, value); 
        }
        #endregion <---- END(PUBLIC PROPERTY) --->
    }
