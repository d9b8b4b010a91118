namespace QuaneTor.Helpers;

/// <summary>
/// akses global aplikasi
/// </summary>
public static class Global
{
    /// <summary>
    /// Navigation of the shell that shows the pages, read when needed so it is never stale.
    /// </summary>
    public static INavigation NavigationPage => Shell.Current?.Navigation;
}
