namespace QuaneTor.Platforms.Android;

/// <summary>
/// bantuan keyboard layar
/// </summary>
public static class KeyboardHelper
{
    /// <summary>
    /// sembunyikan keyboard dengan melepas fokus dari inputan yang sedang aktif
    /// </summary>
    public static void HideKeyboard()
    {
        // There is no soft keyboard in this build; taking the focus away is what hiding it does
        // for the app. Only the page on screen (top modal, else the shell page) is searched.
        var app = Microsoft.Maui.Controls.Application.Current;
        var root = app is { Windows.Count: > 0 } ? app.Windows[0].Page : null;
        var page = (Shell.Current ?? root)?.Navigation.ModalStack.LastOrDefault()
                   ?? Shell.Current?.CurrentPage
                   ?? root;
        if (page == null) return;

        var focused = page.GetVisualTreeDescendants()
            .OfType<VisualElement>()
            .FirstOrDefault(x => x.IsFocused);
        focused?.Unfocus();
    }
}
