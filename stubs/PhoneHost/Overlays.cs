// Stands in for the phone (not part of the app): what the phone draws over the page — the popups,
// bottom sheets and toasts/snackbars of the replaced libraries (read from their stand-ins).
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;
using The49.Maui.BottomSheet;

namespace PhoneHost;

public sealed partial class Phone
{
    readonly List<string> toasts = new();

    /// <summary>Toast and snackbar texts shown so far, oldest first.</summary>
    public IReadOnlyList<string> Toasts { get { lock (gate) return toasts.ToArray(); } }

    void WatchOverlays()
    {
        VisibleAlerts.Shown += (sender, text) =>
        {
            lock (gate) toasts.Add(text);
            Say(sender is ISnackbar ? $"[snackbar] {text}" : $"[toast] {text}");
        };
    }

    /// <summary>Open popups and bottom sheets, bottom first, with a caption for each.</summary>
    static IEnumerable<(string Caption, View View)> Overlays()
    {
        foreach (var popup in Popup.OpenPopups)
            yield return ($"popup {popup.GetType().Name}", popup);
        foreach (var sheet in BottomSheet.OpenSheets)
            yield return ($"sheet {sheet.GetType().Name}", sheet);
    }

    /// <summary>An image: MAUI's Image, or the image library's CachedImage.</summary>
    static bool IsImage(View v, out string source)
    {
        source = v switch
        {
            Image i => Source(i.Source),
            FFImageLoading.Maui.CachedImage c => Source(c.Source),
            _ => "",
        };
        return v is Image or FFImageLoading.Maui.CachedImage;
    }

    static bool IsOverlayRoot(Element e) => e is Popup or BottomSheet;

    /// <summary>Whether the overlay keeps the user's taps from the page under it (a popup, or a sheet with a backdrop).</summary>
    static bool Covers(View overlay) => overlay is Popup || overlay is BottomSheet { HasBackdrop: true };

    /// <summary>The back button over an overlay: closes the top popup if it may be dismissed; true if a popup was open.</summary>
    bool BackOverPopup()
    {
        var popup = Popup.OpenPopups.LastOrDefault();
        if (popup == null)
            return false;
        if (popup.CanBeDismissedByTappingOutsideOfPopup)
            popup.Close(null);
        else
            Say($"[phone] {popup.GetType().Name} does not close on back");
        return true;
    }

    /// <summary>Closes the top bottom sheet as the user's gesture does; false if none is open.</summary>
    static bool DismissTopSheet()
    {
        var sheet = BottomSheet.OpenSheets.LastOrDefault();
        sheet?.DismissByGesture();
        return sheet != null;
    }

    /// <summary>Closes every popup and sheet (popups with a null result; sheets as from code).</summary>
    static async Task CloseOverlays()
    {
        foreach (var popup in Popup.OpenPopups.Reverse())
            popup.Close(null);
        foreach (var sheet in BottomSheet.OpenSheets.Reverse())
            await sheet.DismissAsync(false);
    }

    /// <summary>Taps outside the top popup (closes it if allowed) or on the backdrop of the top sheet.</summary>
    void TapOutside()
    {
        var popup = Popup.OpenPopups.LastOrDefault();
        if (popup != null)
        {
            if (popup.CanBeDismissedByTappingOutsideOfPopup) popup.Close(null);
            else Say($"[phone] {popup.GetType().Name} does not close on a tap outside");
        }
        else if (!DismissTopSheet())
            Say("[phone] nothing is open over the page");
    }
}
