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
        // There is no phone status bar in this build, and no caller reads anything back, so this
        // does nothing.
    }
}
