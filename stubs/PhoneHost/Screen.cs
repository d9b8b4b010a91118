// Stands in for the phone (not part of the app): the screen as text. Walks the visible visual tree,
// and realizes list items from their ItemTemplate as a platform renderer would, so that taps on
// templated elements reach the app's handlers with the real sender.
using System.Collections;
using System.Runtime.CompilerServices;
using System.Text;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace PhoneHost;

public sealed partial class Phone
{
    sealed class ItemCache
    {
        public object? Template;
        public Dictionary<object, View> Views = new(ReferenceEqualityComparer.Instance);
        public bool Hooked;
    }

    sealed record ItemInfo(Element List, object Item);

    /// <summary>Stands for a list item that shows no text (printed as its ClassId or item); never tapped itself.</summary>
    sealed class ItemPlaceholder(View view) : Element
    {
        public View View { get; } = view;
    }

    readonly ConditionalWeakTable<Element, ItemCache> itemCaches = new();
    readonly ConditionalWeakTable<Element, ItemInfo> itemRoots = new();

    /// <summary>The page on top: the modal stack's top, else the Shell's current page.</summary>
    public Page? TopPage => OnUi(() => Top());

    Page? Top() => Shell.Navigation.ModalStack.LastOrDefault() ?? Shell.CurrentPage;

    /// <summary>The screen as text (the top page, then open popups and sheets, tabs and waiting alerts).</summary>
    public string Screen() => OnUi(RenderScreen);

    string RenderScreen()
    {
        var sb = new StringBuilder();
        var page = Top();
        if (page == null)
            return "== (no page) ==";
        var title = string.IsNullOrWhiteSpace(page.Title) ? "" : $": {page.Title}";
        sb.AppendLine($"== {page.GetType().Name}{title} ==");
        foreach (var (element, depth, bullet) in Visible(PageRoots(page)))
            Append(sb, element, depth, bullet);
        foreach (var (caption, view) in Overlays())
        {
            sb.AppendLine($"-- {caption} --");
            foreach (var (element, depth, bullet) in Visible([view]))
                Append(sb, element, depth, bullet);
        }
        if (Shell.Navigation.ModalStack.Count == 0 && Shell.GetTabBarIsVisible(page) && Shell.CurrentItem != null)
        {
            var tabs = Shell.CurrentItem.Items.Select(s => s == Shell.CurrentItem.CurrentItem ? $"*{s.Title}*" : s.Title);
            sb.AppendLine("[tabs] " + string.Join(" | ", tabs));
        }
        foreach (var alert in PendingAlerts)
            sb.AppendLine($"[alert waiting] {alert}");
        return sb.ToString().TrimEnd();
    }

    static IEnumerable<Element> PageRoots(Page page)
    {
        if (Shell.GetNavBarIsVisible(page) && Shell.GetTitleView(page) is View titleView)
            yield return titleView;
        yield return page;
    }

    static void Append(StringBuilder sb, Element e, int depth, bool bullet)
    {
        var line = Line(e);
        if (line == null)
            return;
        sb.Append(' ', 2 + depth * 2 + (depth > 0 && !bullet ? 2 : 0)).Append(bullet ? "- " : "").AppendLine(line);
    }

    /// <summary>Visible elements in screen order, list items realized; depth counts list nesting, bullet marks an item's first element.</summary>
    IEnumerable<(Element Element, int Depth, bool Bullet)> Visible(IEnumerable<Element> roots)
    {
        foreach (var root in roots)
            foreach (var x in Walk(root, 0, false))
                yield return x;
    }

    IEnumerable<(Element, int, bool)> Walk(Element e, int depth, bool bullet)
    {
        if (e is VisualElement { IsVisible: false })
            yield break;
        yield return (e, depth, bullet && Line(e) != null);
        var pendingBullet = bullet && Line(e) == null;

        if (e is ItemsView or ListView)
        {
            var items = RealizeItems(e);
            // Only an EmptyView that is itself a View is shown here. MAUI's CollectionView also
            // displays a string EmptyView as text and can build the empty view from
            // EmptyViewTemplate. Lists with either of those print nothing when empty here.
            if (items.Count == 0 && (e as ItemsView)?.EmptyView is View empty)
            {
                if (empty.Parent == null) empty.Parent = e;
                foreach (var x in Walk(empty, depth + 1, false))
                    yield return x;
            }
            foreach (var view in items)
            {
                var printed = false;
                foreach (var x in Walk(view, depth + 1, true))
                {
                    printed |= x.Item3;
                    yield return x;
                }
                if (!printed && view.IsVisible)
                    yield return (new ItemPlaceholder(view), depth + 1, true);
            }
            yield break;
        }

        var titleView = e is Page page ? Shell.GetTitleView(page) : null; // printed first, see PageRoots
        foreach (var child in ((IVisualTreeElement)e).GetVisualChildren().OfType<Element>().ToList())
        {
            if (child == titleView)
                continue;
            foreach (var x in Walk(child, depth, pendingBullet))
            {
                if (x.Item3) pendingBullet = false;
                yield return x;
            }
        }
    }

    /// <summary>The realized views of a list's current items (kept between calls, so the same item keeps its view).</summary>
    List<View> RealizeItems(Element list)
    {
        var (source, template) = list switch
        {
            ItemsView iv => (iv.ItemsSource, iv.ItemTemplate),
            ListView lv => (lv.ItemsSource, lv.ItemTemplate),
            _ => (null, null),
        };
        var result = new List<View>();
        if (source == null)
            return result;
        List<object> items;
        try { items = source.Cast<object>().ToList(); }
        catch (InvalidOperationException) { return result; } // changed while reading

        var cache = itemCaches.GetOrCreateValue(list);
        if (!cache.Hooked)
        {
            // a new ItemsSource (even the same list set again) makes the renderer bind fresh item views
            cache.Hooked = true;
            list.PropertyChanged += (_, e) => { if (e.PropertyName == "ItemsSource") cache.Views.Clear(); };
        }
        if (!ReferenceEquals(cache.Template, template))
        {
            cache.Views.Clear();
            cache.Template = template;
        }
        var keep = new Dictionary<object, View>(ReferenceEqualityComparer.Instance);
        foreach (var item in items)
        {
            if (item == null) continue;
            if (!cache.Views.TryGetValue(item, out var view))
                view = Realize(list, item, template);
            keep[item] = view;
            result.Add(view);
        }
        cache.Views = keep;
        return result;
    }

    View Realize(Element list, object item, DataTemplate? template)
    {
        if (template is DataTemplateSelector selector)
            template = selector.SelectTemplate(item, list);
        View view;
        switch (template?.CreateContent())
        {
            case ViewCell cell:
                cell.BindingContext = item;
                cell.Parent = list;
                view = cell.View ?? new Label();
                break;
            // A TextCell becomes a Label holding only the cell's Text, read once when the item is
            // realized. A later change to the bound Text does not reach this Label, and the cell's
            // Detail line is never shown. A platform's TextCell shows both and follows their
            // bindings.
            case TextCell cell:
                cell.BindingContext = item;
                view = new Label { Text = cell.Text, BindingContext = item, Parent = list };
                break;
            case View v:
                v.BindingContext = item;
                v.Parent = list;
                view = v;
                break;
            default:
                view = new Label { Text = item.ToString(), Parent = list };
                break;
        }
        itemRoots.AddOrUpdate(view, new ItemInfo(list, item));
        return view;
    }

    // ---------------------------------------------------------------- one element as text

    static string? Line(Element e)
    {
        var name = Name(e);
        var named = name != null ? $"{name}: " : "";
        return e switch
        {
            Label l when Text(l) is { Length: > 0 } t => t + (HasTap(l) ? "  (tap)" : ""),
            Button b => $"[{Clean(b.Text)}]" + (b.IsEnabled ? "" : " (disabled)"),
            ImageButton ib => $"[image button {Source(ib.Source)}]",
            InputView iv => $"[{iv.GetType().Name} {named}\"{Clean(iv.Text)}\"{(string.IsNullOrEmpty(iv.Placeholder) ? "" : $" ({Clean(iv.Placeholder)})")}]"
                            + (iv.IsReadOnly ? " (read-only)" : "") + (iv.IsEnabled ? "" : " (disabled)"),
            CheckBox c => $"[{(c.IsChecked ? "x" : " ")}] {name ?? "checkbox"}",
            Switch s => $"[switch {named}{(s.IsToggled ? "on" : "off")}]",
            RadioButton r => $"({(r.IsChecked ? "o" : " ")}) {Clean(r.Content?.ToString())}",
            Picker p => $"[picker {named}{Clean(p.Title)}: {(p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? p.Items[p.SelectedIndex] : "-")}]",
            DatePicker d => $"[date {named}{d.Date:yyyy-MM-dd}]",
            TimePicker t => $"[time {named}{t.Time}]",
            ActivityIndicator { IsRunning: true } => "(loading…)",
            WebView w => $"[web {Source(w.Source)}]",
            ItemsView or ListView => $"<list {name ?? e.GetType().Name}>",
            ItemPlaceholder p => $"(item {(string.IsNullOrWhiteSpace(p.View.ClassId) ? p.View.BindingContext : p.View.ClassId)})" + (HasTap(p.View) ? "  (tap)" : ""),
            View v when IsImage(v, out var source) && (HasTap(v) || IsInItem(v)) => $"[image {source}]" + (HasTap(v) ? "  (tap)" : ""),
            _ => null,
        };
    }

    static string? Name(Element e) =>
        new[] { e.StyleId, e.AutomationId }.FirstOrDefault(n => !string.IsNullOrWhiteSpace(n) && n != "this");

    static string Text(Label l) =>
        Clean(l.FormattedText is { } f ? string.Concat(f.Spans.Select(s => s.Text)) : l.Text);

    static string Clean(string? s)
    {
        s = string.Join(' ', (s ?? "").Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries));
        // Icon-font glyphs (private use area) show as their code.
        if (s.Any(c => c is >= '\uE000' and <= '\uF8FF'))
            s = string.Concat(s.Select(c => c is >= '\uE000' and <= '\uF8FF' ? $"<icon {(int)c:X4}>" : c.ToString()));
        return s.Length > 200 ? s[..200] + "…" : s;
    }

    static bool IsInItem(Element e)
    {
        for (var x = e.Parent; x != null && x is not Page; x = x.Parent)
            if (x is ItemsView or ListView)
                return true;
        return false;
    }

    static bool HasTap(View v) => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

    static string Source(object? source) => source switch
    {
        FileImageSource f => Path.GetFileNameWithoutExtension(f.File ?? ""),
        UriImageSource u => u.Uri?.ToString() ?? "",
        UrlWebViewSource w => w.Url ?? "",
        HtmlWebViewSource h => "html " + Clean(h.Html),
        null => "",
        _ => source.GetType().Name,
    };

    // ---------------------------------------------------------------- finding what the user names

    /// <summary>Texts by which the user may name an element.</summary>
    static IEnumerable<string> Keys(Element e)
    {
        switch (e)
        {
            case Label l: yield return Text(l); break;
            case Button b: yield return Clean(b.Text); break;
            case InputView iv: yield return Clean(iv.Placeholder); break;
            case Picker p: yield return Clean(p.Title); break;
            case ItemPlaceholder p: yield return p.View.ClassId ?? ""; break;
            case View v when IsImage(v, out var source): yield return source; break;
            case ImageButton ib: yield return Source(ib.Source); break;
            case RadioButton r: yield return Clean(r.Content?.ToString()); break;
        }
        if (Name(e) is { } name) yield return name;
        if (!string.IsNullOrWhiteSpace(e.ClassId)) yield return e.ClassId;
    }

    /// <summary>Visible elements on the screen, topmost layer first (overlays, then the page).</summary>
    List<Element> ScreenElements()
    {
        var list = new List<Element>();
        foreach (var (_, view) in Overlays().Reverse())
        {
            list.AddRange(Visible([view]).Select(x => x.Element));
            if (Covers(view))
                return list;
        }
        if (Top() is { } page)
            list.AddRange(Visible(PageRoots(page)).Select(x => x.Element));
        return list;
    }

    /// <summary>Finds the element named by <paramref name="what"/> (exact text/name first, then containing; "text#2" picks the second match).</summary>
    Element? Find(string what, Func<Element, bool>? filter = null)
    {
        var index = 1;
        var hash = what.LastIndexOf('#');
        if (hash > 0 && int.TryParse(what[(hash + 1)..], out var n) && n > 0)
        {
            index = n;
            what = what[..hash];
        }
        what = Clean(what);
        var elements = ScreenElements().Where(e => filter == null || filter(e)).ToList();
        foreach (var exact in new[] { true, false })
        {
            var matches = elements.Where(e => Keys(e).Any(k => k.Length > 0 &&
                (exact ? string.Equals(k, what, StringComparison.OrdinalIgnoreCase) : k.Contains(what, StringComparison.OrdinalIgnoreCase)))).ToList();
            if (matches.Count >= index)
                return matches[index - 1] is ItemPlaceholder p ? p.View : matches[index - 1];
        }
        return null;
    }

    static IEnumerable<Element> Descendants(Element e)
    {
        foreach (var child in ((IVisualTreeElement)e).GetVisualChildren().OfType<Element>())
        {
            if (child is VisualElement { IsVisible: false }) continue;
            yield return child;
            foreach (var d in Descendants(child))
                yield return d;
        }
    }

    /// <summary>The element itself if it is a <typeparamref name="T"/>, else the nearest one inside it or inside its ancestors.</summary>
    static T? Nearest<T>(Element e) where T : Element
    {
        for (Element? x = e; x != null && x is not Page; x = x.Parent)
        {
            if (x is T t) return t;
            if (Descendants(x).OfType<T>().FirstOrDefault() is { } found) return found;
            if (IsOverlayRoot(x)) break;
        }
        return null;
    }
}
