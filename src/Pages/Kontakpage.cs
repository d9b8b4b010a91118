/*
 * Loads contact entries from the service into card_kontak every time the page appears, with a
 * loading indicator shown during the request. Tapping a card copies its ClassId text to the
 * clipboard and shows a short toast.
 */
using CommunityToolkit.Maui.Core;
using QuaneTor.Helpers;
using QuaneTor.Models;
using QuaneTor.Services;

namespace QuaneTor.Pages;

public partial class Kontakpage : ContentPage
{
    private readonly ArikelPromosiServices _services;

    public Kontakpage()
    {
        InitializeComponent();

        _services = new ArikelPromosiServices();

        // Loading on Appearing, not in the constructor, refreshes the list each time the page is
        // shown again.
        Appearing += Kontakpage_Appearing;
    }

    private void Kontakpage_Appearing(object? sender, EventArgs e)
    {
        StatusbarHelpers.StatusbarColor(this, General.Hex_hijau);
        
        Loaddata();
    }

    /// <summary>
    /// Being async void, errors must be caught here; they surface as an alert, and finally ends the
    /// loading state either way.
    /// </summary>
    private async void Loaddata()
    {
        Loadingdatahelpers.LoadIndicatorEvent(loading_progress, [card_kontak]);

        try
        {
            var getdata_kontak = await _services.Kontakfaskes();
            // A null result keeps the previous ItemsSource.
            if (getdata_kontak != null)
            {
                card_kontak.ItemsSource = getdata_kontak;
            }
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", ex.Message, "OK");
        }
        finally
        {
            Loadingdatahelpers.LoadIndicatorEvent(loading_progress, [card_kontak], false);
        }
    }

    private async void Salinkontakkeclipboard(object sender, TappedEventArgs eventArgs)
    {
        // The handler expects the tapped element to be a Frame whose ClassId holds the contact
        // text.
        var card = (Frame)sender;
        if (card != null)
        {
            CancellationTokenSource cancellationToken = new CancellationTokenSource();
            ToastDuration duration = ToastDuration.Short;
            var toast = CommunityToolkit.Maui.Alerts.Toast.Make("Kontak berhasil disalin ke clipboard", duration, 14);

            await Clipboard.Default.SetTextAsync(card.ClassId);
            await toast.Show(cancellationToken.Token);
        }
    }
}
