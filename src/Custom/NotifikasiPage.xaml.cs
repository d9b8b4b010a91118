/*
 * Shows notifications bound to the passed model, and lets the user close this modal, return to the
 * main Shell route, or open web mail externally.
 */
using The49.Maui.BottomSheet;
using QuaneTor.Custom;
using Microsoft.VisualBasic;
using System.Runtime.CompilerServices;

namespace QuaneTor.Custom;

public partial class NotifikasiPage : ContentPage
{
    public NotifikasiPage(NotifikasiPageModels source)
    {
        InitializeComponent();
        this.BindingContext = source;
    }
    private async void btn_back_Clicked(object sender, EventArgs e)
    {
        // Pops the modal stack, so this only closes the page when it was shown with
        // PushModalAsync.
        await Navigation.PopModalAsync();
    }

    private async void btn_back_to_home_Tapped(object sender, TappedEventArgs e)
    {
        // The leading "//" makes this an absolute Shell route, which replaces the navigation stack
        // instead of pushing onto it.
        await Shell.Current.GoToAsync("//MainPage");
    }

    private async void btn_email_preview_Clicked(object sender, EventArgs e)
    {
        // Passes the URL to the operating system's default handler, usually a browser, outside the
        // app.
        await Launcher.Default.OpenAsync("https://mail.google.com");
    }
}
