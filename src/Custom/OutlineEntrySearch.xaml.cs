/*
 * Wraps a text entry and a caption in a Grid so the caption acts as a floating label. Focusing the
 * entry or tapping lifts the caption with EntryNotNull. Losing focus lowers it with EntryINull
 * only when the entry is empty, so typed text keeps the caption raised. The bindable properties
 * are read at each transition, so a changed IsVisibleTitle or IsRequired shows at the next focus
 * change.
 */
using Microsoft.Maui.Graphics.Text;

namespace QuaneTor.Custom;

public partial class OutlineEntrySearch : Grid
{
	public OutlineEntrySearch()
	{
		InitializeComponent();
	}

    public static readonly BindableProperty PlaceholderEntryProperty = BindableProperty.Create(
              "PlaceholderEntry",
              typeof(string),
              typeof(OutlineEntrySearch),
              ""
          );
    public string PlaceholderEntry
    {
        get { return (string)GetValue(PlaceholderEntryProperty); }
        set { SetValue(PlaceholderEntryProperty, value); }
    }


    public static readonly BindableProperty IsRequiredProperty = BindableProperty.Create(
            "IsRequired",
            typeof(bool),
            typeof(OutlineEntrySearch),
            false
        );
    public bool IsRequired
    {
        get { return (bool)GetValue(IsRequiredProperty); }
        set { SetValue(IsRequiredProperty, value); }
    }


    public static readonly BindableProperty TextEntryProperty = BindableProperty.Create(
            "TextEntry",
            typeof(string),
            typeof(OutlineEntrySearch),
            ""
        );
    public string TextEntry
    {
        get { return (string)GetValue(TextEntryProperty); }
        set { SetValue(TextEntryProperty, value); }
    }

    public static readonly BindableProperty InputReadOnlyProperty = BindableProperty.Create(
            "InputReadOnly",
            typeof(bool),
            typeof(OutlineEntrySearch),
            false
        );
    public bool InputReadOnly
    {
        get { return (bool)GetValue(InputReadOnlyProperty); }
        set { SetValue(InputReadOnlyProperty, value); }
    }

    /// <summary>
    /// Defaults to true, so the caption shows after each transition unless a consumer sets this to
    /// false.
    /// </summary>
    public static readonly BindableProperty IsVisibleTitleProperty = BindableProperty.Create(
        "IsVisibleTitle",
        typeof(bool),
        typeof(OutlineEntrySearch),
        true
    );
    public bool IsVisibleTitle
    {
        get { return (bool)GetValue(IsVisibleTitleProperty); }
        set { SetValue(IsVisibleTitleProperty, value); }
    }


    private void box_entry_Focused(object sender, FocusEventArgs e)
    {
        EntryNotNull();
    }

    /// <summary>
    /// A sender that is not an Entry leaves the caption unchanged. Null and "" both count as empty
    /// here.
    /// </summary>
    private void box_entry_Unfocused(object sender, FocusEventArgs e)
    {
        if (sender is Microsoft.Maui.Controls.Entry entry)
        {
            if (!string.IsNullOrEmpty(entry.Text))
            {
                EntryNotNull();
            }
            else
            {
                EntryINull();
            }
        }
    }

    /// <summary>
    /// Puts the caption back at its resting offset and size. The TranslateTo task is not awaited,
    /// so this returns while the 80 ms slide is still running.
    /// </summary>
    private void EntryINull()
    {
        frame_caption.IsVisible = IsVisibleTitle;
        frame_caption.TranslateTo(0, 0, 80, Easing.Linear);
        label_placeholder.FontSize = 15;
    }

    private void EntryNotNull()
    {
        frame_caption.IsVisible = IsVisibleTitle;
        // Moves the caption 10 right and 18 up and shrinks it from 15 to 12, so it sits above the
        // text line.
        frame_caption.TranslateTo(10, -18, 80, Easing.Linear);
        label_placeholder.FontSize = 12;
        // Only the required case turns the caption red and marks it " *". Nothing shown turns it back.
        if (IsRequired)
        {
            label_placeholder.TextColor = Colors.Red;
            label_placeholder.Text = PlaceholderEntry + " *";
        }
    }

    private void Entry_TextChanged(object sender, TextChangedEventArgs e)
    {

    }

    /// <summary>
    /// A tap lifts the caption the same way focus does.
    /// </summary>
    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        EntryNotNull();
    }
}
