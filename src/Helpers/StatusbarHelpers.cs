using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Core.Platform;

namespace QuaneTor.Helpers;

/// <summary>
/// pengaturan warna statusbar saat halaman tampil
/// </summary>
public static class StatusbarHelpers
{
    /// <summary>
    /// ubah warna statusbar; StatusBarStyleProp true = ikon terang, false = ikon gelap
    /// </summary>
    public static void StatusbarColor(ContentPage page, Color color, bool StatusBarStyleProp = true)
    {
        StatusBar.SetColor(color);
        StatusBar.SetStyle(StatusBarStyleProp ? StatusBarStyle.LightContent : StatusBarStyle.DarkContent);
    }
}
