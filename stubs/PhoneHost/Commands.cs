// Stands in for the phone (not part of the app): what the user does — tap, type, select, check,
// back, pick files, switch the network — each followed by waiting for the app to settle.
using System.Reflection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace PhoneHost;

public sealed partial class Phone
{
    public const string Help =
        "commands: show | tap <text or name>[#n] | tap outside | type <name or placeholder> <text> | select <text> | check <text> | " +
        "files <path>... | back | home | open <route> | tab <title> | offline | online | ok | cancel | help";

    static readonly MethodInfo SendTapped = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic)
        ?? throw new MissingMethodException(nameof(TapGestureRecognizer), "SendTapped");

    /// <summary>Runs one command line (see <see cref="Help"/>), waits for the app to settle and returns the screen (also printed).</summary>
    public string Do(string line)
    {
        line = line.Trim();
        var space = line.IndexOf(' ');
        var verb = (space < 0 ? line : line[..space]).ToLowerInvariant();
        var rest = space < 0 ? "" : line[(space + 1)..].Trim();
        switch (verb)
        {
            case "": case "show": break;
            case "help": Say(Help); return Help;
            case "tap" when rest.Equals("outside", StringComparison.OrdinalIgnoreCase): Act(() => { TapOutside(); return null; }); break;
            case "tap": Tap(rest, print: false); break;
            case "type": TypeCommand(rest); break;
            case "select": Select(rest, print: false); break;
            case "check": Check(rest, print: false); break;
            case "files": PickFiles(rest.Split(' ', StringSplitOptions.RemoveEmptyEntries)); break;
            case "back": Back(print: false); break;
            case "home": Home(print: false); break;
            case "open": Open(rest, print: false); break;
            case "tab": Tab(rest, print: false); break;
            case "offline": SetOnline(false); break;
            case "online": SetOnline(true); break;
            case "ok": return Answer(true);
            case "cancel": return Answer(false);
            default: Say($"[phone] unknown command '{verb}'. {Help}"); return "";
        }
        return PrintScreen();
    }

    string PrintScreen()
    {
        var screen = Screen();
        Say(screen);
        return screen;
    }

    /// <summary>Taps the element named <paramref name="what"/>: the nearest Button, TapGestureRecognizer, CheckBox, entry, or selectable list item.</summary>
    public string Tap(string what, bool print = true)
    {
        Act(() =>
        {
            var e = Find(what);
            if (e == null)
            {
                if (TabNamed(what) is { } tab)
                    return GoToTab(tab);
                Say($"[phone] nothing on screen is called '{what}'{(Overlays().Any(o => Covers(o.View)) ? " (something covers the page)" : "")}");
                return null;
            }
            return TapElement(e, what);
        });
        return print ? PrintScreen() : "";
    }

    Task? TapElement(Element e, string what)
    {
        for (Element? x = e; x != null && x is not Page; x = x.Parent)
        {
            if (x is VisualElement { IsEnabled: false } && (x is Button or ImageButton or InputView || HasTapRecognizer(x)))
            {
                Say($"[phone] '{what}' is disabled");
                return null;
            }
            switch (x)
            {
                case IButton button:
                    button.Pressed();
                    button.Released();
                    button.Clicked();
                    return null;
                case View v when HasTap(v):
                    foreach (var tap in v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        SendTapped.Invoke(tap, [v, (Func<IElement?, Point?>)(_ => null)]);
                    return null;
                case CheckBox c:
                    c.IsChecked = !c.IsChecked;
                    return null;
                case RadioButton r:
                    r.IsChecked = true;
                    return null;
                case InputView input:
                    Focus(input);
                    return null;
                case Picker picker:
                    Say($"[picker] {string.Join(" | ", picker.Items)}  (use: select <item>)");
                    return null;
            }
            if (itemRoots.TryGetValue(x, out var info) && SelectItem(info))
                return null;
            if (IsOverlayRoot(x))
                break;
        }
        Say($"[phone] a tap on '{what}' does nothing");
        return null;
    }

    static bool HasTapRecognizer(Element e) => e is View v && HasTap(v);

    bool SelectItem(ItemInfo info)
    {
        switch (info.List)
        {
            case SelectableItemsView s when s.SelectionMode == SelectionMode.Single:
                s.SelectedItem = info.Item;
                return true;
            case SelectableItemsView s when s.SelectionMode == SelectionMode.Multiple:
                if (!s.SelectedItems.Remove(info.Item))
                    s.SelectedItems.Add(info.Item);
                return true;
            case ListView l when l.SelectionMode != ListViewSelectionMode.None:
                l.SelectedItem = info.Item;
                return true;
        }
        return false;
    }

    // ---------------------------------------------------------------- typing

    VisualElement? focused;

    void Focus(VisualElement element)
    {
        if (focused != null && focused != element)
            Unfocus(focused);
        ((IView)element).IsFocused = true;
        focused = element;
    }

    void Unfocus(VisualElement element)
    {
        ((IView)element).IsFocused = false;
        if (focused == element)
            focused = null;
    }

    void TypeCommand(string rest)
    {
        // type "name with spaces" text   |   type name-or-placeholder text  (the longest leading words that name an entry)
        if (rest.StartsWith('"') && rest.IndexOf('"', 1) is var close and > 0)
        {
            Type(rest[1..close], rest[(close + 1)..].Trim(), print: false);
            return;
        }
        var words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        for (var n = words.Length; n >= 1; n--)
        {
            var target = string.Join(' ', words[..n]);
            if (OnUi(() => FindInput(target)) != null)
            {
                Type(target, string.Join(' ', words[n..]), print: false);
                return;
            }
        }
        Say($"[phone] no entry is called like the start of '{rest}'");
    }

    InputView? FindInput(string what) =>
        Find(what, e => e is InputView) as InputView
        ?? (Find(what) is { } e ? Nearest<InputView>(e) : null);

    /// <summary>Types into the entry/editor named by name or placeholder (or the one nearest to a matching text): focus, text, unfocus.</summary>
    public string Type(string what, string text, bool print = true)
    {
        Act(() =>
        {
            var input = FindInput(what);
            if (input == null)
            {
                Say($"[phone] no entry is called '{what}'");
                return null;
            }
            if (!input.IsEnabled || input.IsReadOnly)
            {
                Say($"[phone] '{what}' does not take input");
                return null;
            }
            Focus(input);
            // The whole text is set in one assignment, so the app sees a single TextChanged
            // carrying the full text, unlike a phone keyboard, which changes the text one
            // character at a time.
            input.Text = text;
            Unfocus(input);
            return null;
        });
        return print ? PrintScreen() : "";
    }

    // ---------------------------------------------------------------- select, check

    /// <summary>Chooses a picker item, or a list item, whose text is <paramref name="what"/>.</summary>
    public string Select(string what, bool print = true)
    {
        Act(() =>
        {
            var wanted = Clean(what);
            foreach (var picker in ScreenElements().OfType<Picker>())
            {
                var i = picker.Items.ToList().FindIndex(s => string.Equals(Clean(s), wanted, StringComparison.OrdinalIgnoreCase));
                if (i < 0) continue;
                Focus(picker);
                picker.SelectedIndex = i;
                Unfocus(picker);
                return null;
            }
            var e = Find(what);
            for (Element? x = e; x != null && x is not Page; x = x.Parent)
                if (itemRoots.TryGetValue(x, out var info))
                {
                    if (!SelectItem(info))
                        Say($"[phone] the list of '{what}' does not select");
                    return null;
                }
            Say($"[phone] no picker or list item is called '{what}'");
            return null;
        });
        return print ? PrintScreen() : "";
    }

    /// <summary>Toggles the check box named <paramref name="what"/>, or the one nearest to that text.</summary>
    public string Check(string what, bool print = true)
    {
        Act(() =>
        {
            var box = Find(what, e => e is CheckBox) as CheckBox ?? (Find(what) is { } e ? Nearest<CheckBox>(e) : null);
            if (box == null)
                Say($"[phone] no check box near '{what}'");
            else if (!box.IsEnabled)
                Say($"[phone] the check box near '{what}' is disabled");
            else
                box.IsChecked = !box.IsChecked;
            return null;
        });
        return print ? PrintScreen() : "";
    }

    // ---------------------------------------------------------------- navigation, platform

    /// <summary>The back button: closes a dismissable popup; else the page may handle it (OnBackButtonPressed);
    /// else closes the top bottom sheet, pops the modal page, or pops the navigation stack.</summary>
    public string Back(bool print = true)
    {
        Act(() =>
        {
            if (BackOverPopup())
                return null;
            var page = Top();
            if (page != null && page.SendBackButtonPressed())
                return null;
            if (DismissTopSheet())
                return null;
            if (Shell.Navigation.ModalStack.Count > 0)
                return Shell.Navigation.PopModalAsync();
            if (Shell.Navigation.NavigationStack.Count > 1)
                return Shell.Navigation.PopAsync();
            // Nothing is closed or popped here, and the app stays on this page; on a phone this
            // press would send the app to the background.
            Say("[phone] back on the first page: the phone leaves the app");
            return null;
        });
        return print ? PrintScreen() : "";
    }

    /// <summary>Back to the first tab's root page with nothing over it (for tests): cancels waiting alerts,
    /// closes popups and sheets, pops modal pages and the navigation stack.</summary>
    public string Home(bool print = true)
    {
        while (PendingAlerts.Count > 0)
            Answer(false, print: false);
        Act(async () =>
        {
            await CloseOverlays();
            while (Shell.Navigation.ModalStack.Count > 0)
                await Shell.Navigation.PopModalAsync(false);
            if (Shell.CurrentItem?.Items.FirstOrDefault() is { } first && Shell.CurrentItem.CurrentItem != first)
                await GoToTab(first);
            if (Shell.Navigation.NavigationStack.Count > 1)
                await Shell.Navigation.PopToRootAsync(false);
        });
        return print ? PrintScreen() : "";
    }

    /// <summary>Shell navigation to <paramref name="route"/> (like a deep link).</summary>
    public string Open(string route, bool print = true)
    {
        Act(() => Shell.GoToAsync(route));
        return print ? PrintScreen() : "";
    }

    /// <summary>Taps a tab of the tab bar by its title.</summary>
    public string Tab(string title, bool print = true)
    {
        Act(() =>
        {
            if (TabNamed(title) is { } tab)
                return GoToTab(tab);
            Say($"[phone] no tab '{title}'");
            return null;
        });
        return print ? PrintScreen() : "";
    }

    ShellSection? TabNamed(string title) =>
        Shell.Navigation.ModalStack.Count == 0 && Top() is { } page && Shell.GetTabBarIsVisible(page)
            ? Shell.CurrentItem?.Items.FirstOrDefault(s => string.Equals(s.Title, Clean(title), StringComparison.OrdinalIgnoreCase))
            : null;

    Task GoToTab(ShellSection tab)
    {
        var route = tab.CurrentItem?.Route ?? tab.Route;
        return Shell.GoToAsync("//" + route);
    }

    /// <summary>The files the next file-picker call returns (none: the user cancels the picker).</summary>
    public void PickFiles(params string[] paths)
    {
        lock (Services.FilesToPick)
        {
            Services.FilesToPick.Clear();
            Services.FilesToPick.AddRange(paths);
        }
        Say(paths.Length == 0 ? "[phone] the picker will be cancelled" : $"[phone] the picker will return {string.Join(", ", paths)}");
    }

    /// <summary>Switches the phone's network (raises Connectivity.ConnectivityChanged on the UI thread).</summary>
    public void SetOnline(bool online)
    {
        Act(() => { Services.Online = online; return null; });
        Say(online ? "[phone] online" : "[phone] offline");
    }
}
