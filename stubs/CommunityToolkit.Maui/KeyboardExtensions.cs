// Stand-in for CommunityToolkit.Maui (HideKeyboardAsync): not the real library; only the members this app calls.
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Core.Platform;

public static class KeyboardExtensions
{
    /// <summary>
    /// There is no on-screen keyboard here; "hiding" it means taking the focus from the view.
    /// Returns true if the view had the focus and lost it.
    /// </summary>
    public static Task<bool> HideKeyboardAsync(this ITextInput targetView, CancellationToken token = default)
    {
        token.ThrowIfCancellationRequested();
        if (targetView is not VisualElement element || !element.IsFocused)
            return Task.FromResult(false);
        element.Unfocus();
        // Without a platform handler Unfocus() may leave IsFocused set; clear it as a handler would.
        if (element.IsFocused)
            ((IView)element).IsFocused = false;
        return Task.FromResult(!element.IsFocused);
    }
}
