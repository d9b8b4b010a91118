/*
 * Home page that sets the status bar colour each time it appears and then fills two sections: a
 * promotion headline carousel and an education article grid. Each loader shows its own loading
 * indicator while fetching, and clears it when done. The tap handlers push other pages through
 * NavigationPageHandler.
 */
using CommunityToolkit.Maui.Views;
using QuaneTor.Custom;
using QuaneTor.Handlers;
using QuaneTor.Helpers;
using QuaneTor.Models;
using QuaneTor.Services;
using System.Linq;

namespace QuaneTor
{
    public partial class MainPage : ContentPage
    {
        // services
        private readonly ReservasiServices _services = new ReservasiServices();
        /// <summary>
        /// Supplies both headline lists used by LoadPromosi and LoadEdukasi.
        /// </summary>
        private readonly ArikelPromosiServices _artikel = new ArikelPromosiServices();

        public MainPage()
        {
            InitializeComponent();
            // Loading on Appearing rather than in the constructor refetches both sections whenever
            // the page comes back into view, such as after a pushed page is popped.
            Appearing += MainPage_Appearing;
        }

        private async void MainPage_Appearing(object sender, EventArgs e)
        {            
            // ini untuk mengatur warna statusbar saat halaman muncul
            StatusbarHelpers.StatusbarColor(this, QuaneTor.Models.General.Hex_putih, false);
            // Both loaders are async void and are not awaited, so the two fetches run side by side
            // and each reports its own errors.
            try
            {
                LoadPromosi();
                LoadEdukasi();
            }
            catch (Exception ex)
            {
                // error pesan
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Replaces whatever the section held with one view; datasource must be an IView or the
        /// cast throws. Clearing first keeps repeated Appearing reloads from stacking duplicate
        /// carousels.
        /// </summary>
        private void BindingDataToLayout(StackLayout layout, object datasource)
        {
            layout.Children.Clear();

            // add layoutnya
            layout.Children.Add((IView)datasource);
        }

        private async void LoadPromosi()
        {
            // Shows the indicator for the promo section; the title grid and layout are passed as
            // the views tied to it.
            Loadingdatahelpers.LoadIndicatorEvent(loading_promosi, new List<object>() { grid_title_promosi, layout_promosi }, true);

            try
            {
                // Asks for 8 promotion headlines.
                var rawdata = await _artikel.DaftarPromkesHeadline(8, "t");
                // On a null result the layout keeps its earlier content.
                if (rawdata != null)
                {
                    // memnjalanakan carousel custom
                    var customCarousel = new CarouselHeadlineWithIndicator() { ItemDataSource = rawdata };

                    // binding datanya
                    BindingDataToLayout(layout_promosi, customCarousel);
                }

            }
            catch (Exception ex)
            {
                // error pesan
                await DisplayAlert("Error", ex.Message, "OK");
            }
            finally
            {
                // Runs in finally so the indicator is turned off after success, a null result or
                // an exception alike.
                Loadingdatahelpers.LoadIndicatorEvent(loading_promosi, new List<object>() { grid_title_promosi, layout_promosi }, false);
            }
        }

        private async void LoadEdukasi()
        {
            Loadingdatahelpers.LoadIndicatorEvent(loading_edukasi, new List<object>() { layout_edukasi }, true);

            try
            {
                // Asks for 10 education headlines.
                var rawdata = await _artikel.DaftarEdukasiHeadline(10, "t");
                if (rawdata != null)
                {
                    // memnjalanakan carousel custom
                    var customCarousel = new ArtikelCollectionGrid() { ItemDataSource = rawdata.OrderByDescending(x => x.akhir_aktif).ToList() };

                    // binding datanya
                    BindingDataToLayout(layout_edukasi, customCarousel);
                }

            }
            catch (Exception ex)
            {
                // error pesan
                await DisplayAlert("Error", ex.Message, "OK");
            }
            finally
            {
                Loadingdatahelpers.LoadIndicatorEvent(loading_edukasi, new List<object>() { layout_edukasi }, false);
            }
        }

        private void Navigasiallmenu(object sender, TappedEventArgs eventArgs)
        {
            // navigasi ke menu
            NavigationPageHandler.PushNavigationPage(new Pages.FullMenuUtama());
        }

        private void NavigasiPendaftaran(object sender, TappedEventArgs eventArgs)
        {
            // navigasi ke menu
            NavigationPageHandler.PushNavigationPage(new Pages.PilihJenisPembayaranPasienPage() { _istabBarVisible = false });
        }

        private void Navigasilistpoli(object sender, TappedEventArgs eventArgs)
        {
            // navigasi ke menu
            NavigationPageHandler.PushNavigationPage(new Pages.Daftarpolidokterpage());
        }

        private void Navigasiantreanloket(object sender, TappedEventArgs eventArgs)
        {
            // navigasi ke menu
            NavigationPageHandler.PushNavigationPage(new Pages.AntreanMainPage());
        }

        private void Navigasikontakpage(object sender, TappedEventArgs eventArgs)
        {
            // navigasi ke menu
            NavigationPageHandler.PushNavigationPage(new Pages.Kontakpage());
        }

        private void Navigasiallartikel(object sender, TappedEventArgs eventArgs)
        {
            // The tapped Label's ClassId becomes the list page's title, so each label carries its
            // own title text; a sender that is not a Label does nothing.
            if (sender is Label _item)
            {
                // cek stringnya
                NavigationPageHandler.PushNavigationPage(new Pages.ArtikelPromosi.Listartikelpage() { _istabBarVisible = false, mainTitleString = _item.ClassId });
            }
        }
    }
}
