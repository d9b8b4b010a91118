// Stand-in for CommunityToolkit.Maui (Toast, Snackbar): not the real library; only the members this app calls.
using CommunityToolkit.Maui.Core;
using Microsoft.Maui;

namespace CommunityToolkit.Maui.Core
{
    public enum ToastDuration { Short, Long }

    public class SnackbarOptions
    {
        public CornerRadius CornerRadius { get; set; }
        public Microsoft.Maui.Font Font { get; set; }
        public Microsoft.Maui.Font ActionButtonFont { get; set; }
    }

    /// <summary>A short message shown on screen (toast or snackbar).</summary>
    public interface IAlert
    {
        string Text { get; }
        TimeSpan Duration { get; }
        Task Show(CancellationToken token = default);
    }

    public interface IToast : IAlert { }

    public interface ISnackbar : IAlert { }
}

namespace CommunityToolkit.Maui.Alerts
{
    /// <summary>The messages currently on screen, for a host that prints the screen.</summary>
    public static class VisibleAlerts
    {
        static readonly object gate = new();
        static readonly List<IAlert> visible = new();

        /// <summary>Messages on screen now, oldest first (a snapshot).</summary>
        public static IReadOnlyList<IAlert> Current
        {
            get { lock (gate) return visible.ToArray(); }
        }

        /// <summary>Raised when a message appears; sender is the IToast/ISnackbar, the argument its text.</summary>
        public static event EventHandler<string>? Shown;

        /// <summary>Shows <paramref name="alert"/> for its duration (or until <paramref name="token"/> is cancelled); returns once it is shown.</summary>
        internal static Task Show(IAlert alert, CancellationToken token)
        {
            if (token.IsCancellationRequested)
                return Task.FromCanceled(token);
            lock (gate) visible.Add(alert);
            Shown?.Invoke(alert, alert.Text);
            _ = HideLater(alert, token);
            return Task.CompletedTask;
        }

        internal static void Hide(IAlert alert)
        {
            lock (gate) visible.Remove(alert);
        }

        static async Task HideLater(IAlert alert, CancellationToken token)
        {
            try { await Task.Delay(alert.Duration, token).ConfigureAwait(false); }
            catch (OperationCanceledException) { }
            Hide(alert);
        }
    }

    public sealed class Toast : IToast
    {
        Toast(string text, ToastDuration duration, double textSize)
        {
            Text = text;
            ToastDuration = duration;
            TextSize = textSize;
        }

        public string Text { get; }
        public ToastDuration ToastDuration { get; }
        public double TextSize { get; }

        /// <summary>Short is 2 s, Long 3.5 s.</summary>
        public TimeSpan Duration => ToastDuration == ToastDuration.Long ? TimeSpan.FromSeconds(3.5) : TimeSpan.FromSeconds(2);

        public static IToast Make(string message, ToastDuration duration = ToastDuration.Short, double textSize = 14) =>
            new Toast(message, duration, textSize);

        public Task Show(CancellationToken token = default) => VisibleAlerts.Show(this, token);
    }

    public sealed class Snackbar : ISnackbar
    {
        Snackbar(string text, Action? action, string actionButtonText, TimeSpan duration, SnackbarOptions? visualOptions, IView? anchor)
        {
            Text = text;
            Action = action;
            ActionButtonText = actionButtonText;
            Duration = duration;
            VisualOptions = visualOptions;
            Anchor = anchor;
        }

        public string Text { get; }
        public Action? Action { get; }
        public string ActionButtonText { get; }
        public TimeSpan Duration { get; }
        public SnackbarOptions? VisualOptions { get; }
        public IView? Anchor { get; }

        /// <summary>The only overload (a second one would make the app's <c>null</c> action argument ambiguous). Default duration 3 s.</summary>
        public static ISnackbar Make(string message, Action? action = null, string actionButtonText = "OK", TimeSpan? duration = null, SnackbarOptions? visualOptions = null, IView? anchor = null) =>
            new Snackbar(message, action, actionButtonText, duration ?? TimeSpan.FromSeconds(3), visualOptions, anchor);

        public Task Show(CancellationToken token = default) => VisibleAlerts.Show(this, token);
    }
}
