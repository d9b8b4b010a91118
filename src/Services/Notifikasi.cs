/*
 * Shows short or long toasts, a bottom snackbar and information popups through
 * CommunityToolkit.Maui, all sized with the shared base font of 14. Each toast call stores a new
 * token source in the shared property before showing, so the token handed to Show belongs to that
 * toast. Popups are built from a NotifikasiModels value and shown on the page it holds.
 */
using CommunityToolkit.Maui.Views;
using QuaneTor.Custom;

namespace QuaneTor.Services;
/// <summary>
/// notifikasi toast, snackbar, dan popup
/// </summary>
public class Notifikasi
{
	static int baseFont = 14;
	private static CancellationTokenSource tokenCancel { get; set; } = new CancellationTokenSource();

    /// <summary>
    /// popup message singkat
    /// </summary>
    /// <param name="message"></param>
	public static void ShortToastMessage(string message)
	{
		tokenCancel = new CancellationTokenSource();
		CommunityToolkit.Maui.Alerts.Toast.Make(message, CommunityToolkit.Maui.Core.ToastDuration.Short, baseFont).Show(tokenCancel.Token);
	}

    /// <summary>
    /// popup message error
    /// </summary>
    /// <param name="message"></param>
    public static void ShowtErrorMessage(string message)
    {
        tokenCancel = new CancellationTokenSource();
        CommunityToolkit.Maui.Alerts.Toast.Make(message, CommunityToolkit.Maui.Core.ToastDuration.Short, baseFont).Show(tokenCancel.Token);
    }

    /// <summary>
    /// popup message lama
    /// </summary>
    /// <param name="message"></param>
    public static void LongToastMessage(string message) 
    {
        tokenCancel = new CancellationTokenSource();
        CommunityToolkit.Maui.Alerts.Toast.Make(message, CommunityToolkit.Maui.Core.ToastDuration.Long, baseFont).Show(tokenCancel.Token);
    }

    /// <summary>
    /// snackbar yang dibuka dari bawah
    /// </summary>
    /// <param name="message"></param>
    public static void ShowSnackNotification(string message) 
    {
        tokenCancel = new CancellationTokenSource();
        var options = new CommunityToolkit.Maui.Core.SnackbarOptions
        {
            CornerRadius = new Microsoft.Maui.CornerRadius(10),
            Font = Microsoft.Maui.Font.SystemFontOfSize(baseFont),
            ActionButtonFont = Microsoft.Maui.Font.SystemFontOfSize(baseFont)
        };

        // The snackbar has no action callback and an "OK" button label, and it stays five seconds
        // unless dismissed.
        CommunityToolkit.Maui.Alerts.Snackbar.Make(message, null, "OK", TimeSpan.FromSeconds(5), options).Show();
    }
    /// <summary>
    /// popup informasi
    /// </summary>
    /// <param name="param"></param>
    public static void ShowPopUpInformasi(NotifikasiModels param)
    {
        var pop = new PopUpPage(param.TipePopup, param.ImageUrl, param.UrlTarget, param.IsiPesan, param.Content);
        // DismissTapOut decides whether tapping outside the popup closes it.
        pop.CanBeDismissedByTappingOutsideOfPopup = param.DismissTapOut;
        // The CommunityToolkit ShowPopup extension attaches the popup to the page held in
        // HalamanAktif, so that page decides where the popup appears.
        param.HalamanAktif.ShowPopup(pop);
    }
}
