// Stand-in for CommunityToolkit.Maui (Popup): not the real library; only the members this app calls.
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Views;

/// <summary>
/// A view shown over a page. Showing makes the page its Parent (so bindings, resources and the
/// dispatcher work) and adds it to <see cref="OpenPopups"/>; <see cref="Close"/> undoes both.
/// </summary>
public class Popup : ContentView
{
    static readonly object gate = new();
    static readonly List<Popup> open = new();

    TaskCompletionSource<object?>? pending;
    CancellationTokenRegistration cancelRegistration;

    public static readonly BindableProperty CanBeDismissedByTappingOutsideOfPopupProperty =
        BindableProperty.Create(nameof(CanBeDismissedByTappingOutsideOfPopup), typeof(bool), typeof(Popup), true);

    /// <summary>Whether a tap outside the popup may close it (the host decides; it would call Close()).</summary>
    public bool CanBeDismissedByTappingOutsideOfPopup
    {
        get => (bool)GetValue(CanBeDismissedByTappingOutsideOfPopupProperty);
        set => SetValue(CanBeDismissedByTappingOutsideOfPopupProperty, value);
    }

    /// <summary>The real popup is its own window (and has no IsEnabled), so a disabled page under it
    /// does not disable its content.</summary>
    protected override bool IsEnabledCore => true;

    /// <summary>Popups currently shown, in opening order (a snapshot).</summary>
    public static IReadOnlyList<Popup> OpenPopups
    {
        get { lock (gate) return open.ToArray(); }
    }

    /// <summary>Closes the popup: removes it from the open list, clears Parent and completes ShowPopupAsync with <paramref name="result"/>.</summary>
    public void Close(object? result = null)
    {
        TaskCompletionSource<object?>? done;
        lock (gate)
        {
            if (!open.Remove(this))
                return;
            done = pending;
            pending = null;
        }
        cancelRegistration.Dispose();
        cancelRegistration = default;
        Parent = null;
        done?.TrySetResult(result);
    }

    internal Task<object?> Open(Page page, CancellationToken token)
    {
        Task<object?> task;
        lock (gate)
        {
            if (pending != null)
                return pending.Task; // already open
            pending = new TaskCompletionSource<object?>();
            task = pending.Task;
            open.Add(this);
        }
        Parent = page;
        if (token.CanBeCanceled)
            cancelRegistration = token.Register(() => Close(null));
        return task;
    }
}

/// <summary>Page extensions that show a <see cref="Popup"/>.</summary>
public static class PopupExtensions
{
    /// <summary>Shows the popup over <paramref name="page"/> without waiting for it to close.</summary>
    public static void ShowPopup(this Page page, Popup popup) =>
        _ = popup.Open(page, CancellationToken.None);

    /// <summary>Shows the popup over <paramref name="page"/>; completes with the result given to Close (null if the token is cancelled).</summary>
    public static Task<object?> ShowPopupAsync(this Page page, Popup popup, CancellationToken token = default) =>
        popup.Open(page, token);
}
