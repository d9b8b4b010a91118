// Stand-in for The49.Maui.BottomSheet (BottomSheet): not the real library; only the members this app uses.
namespace The49.Maui.BottomSheet;

public enum DismissOrigin { Gesture, Programmatic }

/// <summary>
/// A sheet shown over the current page. ShowAsync makes that page its Parent and adds it to
/// <see cref="OpenSheets"/>; dismissing undoes both and raises <see cref="Dismissed"/>.
/// The constructor leaves Resources empty, since the app's XAML adds its own implicit Label style.
/// </summary>
public class BottomSheet : ContentView
{
    static readonly object gate = new();
    static readonly List<BottomSheet> open = new();

    public static readonly BindableProperty CornerRadiusProperty =
        BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(BottomSheet), -1d);

    public static readonly BindableProperty HasBackdropProperty =
        BindableProperty.Create(nameof(HasBackdrop), typeof(bool), typeof(BottomSheet), false);

    public static readonly BindableProperty DetentsProperty =
        BindableProperty.Create(nameof(Detents), typeof(IList<Detent>), typeof(BottomSheet),
            defaultValueCreator: _ => new List<Detent>());

    public double CornerRadius
    {
        get => (double)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }

    public bool HasBackdrop
    {
        get => (bool)GetValue(HasBackdropProperty);
        set => SetValue(HasBackdropProperty, value);
    }

    public IList<Detent> Detents
    {
        get => (IList<Detent>)GetValue(DetentsProperty);
        set => SetValue(DetentsProperty, value);
    }

    /// <summary>Raised after the sheet closes, with how it was closed.</summary>
    public event EventHandler<DismissOrigin>? Dismissed;

    /// <summary>Sheets currently shown, in opening order (a snapshot).</summary>
    public static IReadOnlyList<BottomSheet> OpenSheets
    {
        get { lock (gate) return open.ToArray(); }
    }

    /// <summary>Shows the sheet over the current page (no animation here). Showing an open sheet does nothing.</summary>
    public Task ShowAsync(bool animated = true)
    {
        lock (gate)
        {
            if (open.Contains(this))
                return Task.CompletedTask;
            open.Add(this);
        }
        Parent = CurrentPage();
        return Task.CompletedTask;
    }

    /// <summary>Closes the sheet from code; raises Dismissed(Programmatic). Does nothing if it is not open.</summary>
    public Task DismissAsync(bool animated = true)
    {
        Dismiss(DismissOrigin.Programmatic);
        return Task.CompletedTask;
    }

    /// <summary>Closes the sheet as the user would (backdrop tap or swipe down); raises Dismissed(Gesture). Does nothing if it is not open.</summary>
    public void DismissByGesture() => Dismiss(DismissOrigin.Gesture);

    void Dismiss(DismissOrigin origin)
    {
        lock (gate)
        {
            if (!open.Remove(this))
                return;
        }
        Parent = null;
        Dismissed?.Invoke(this, origin);
    }

    /// <summary>The top modal page if any, else Shell.Current.CurrentPage, else the first window's page.</summary>
    static Page? CurrentPage()
    {
        var app = Application.Current;
        var root = app is { Windows.Count: > 0 } ? app.Windows[0].Page : null;
        var modal = (Shell.Current ?? root)?.Navigation.ModalStack.LastOrDefault();
        return modal ?? Shell.Current?.CurrentPage ?? root;
    }
}
