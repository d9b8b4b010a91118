/*
 * Provides an input control whose caption floats above its entry while the entry has focus or
 * holds text, and returns inside it when the entry is empty and unfocused. The placeholder, date
 * format, text and caption-visibility values are bindable properties that bind two-way by default.
 * Focus and unfocus handlers pick the caption position, and a tap moves focus to the entry.
 */
namespace QuaneTor.Custom.Control;

public partial class OutlineDatePicker : Grid
{
    public static readonly BindableProperty PlaceholderEntryProperty = BindableProperty.Create(
        propertyName: nameof(PlaceholderEntry), returnType: typeof(string), typeof(OutlineDatePicker), defaultValue: "",
        defaultBindingMode: BindingMode.TwoWay);

    public static readonly BindableProperty DateFormatEntryProperty = BindableProperty.Create(
       propertyName: nameof(DateFormatEntry), returnType: typeof(string), typeof(OutlineDatePicker), defaultValue: "",
       defaultBindingMode: BindingMode.TwoWay);

    public static readonly BindableProperty TextEntryProperty = BindableProperty.Create(
       propertyName: nameof(TextEntry), returnType: typeof(string), typeof(OutlineDatePicker), defaultValue: "",
       defaultBindingMode: BindingMode.TwoWay);

    /// <summary>
    /// Unlike the string properties, which default to empty, caption visibility defaults to true.
    /// </summary>
    public static readonly BindableProperty VisibleCaptionProperty = BindableProperty.Create(
      propertyName: nameof(VisibleCaption), returnType: typeof(bool), typeof(OutlineDatePicker), defaultValue: true,
      defaultBindingMode: BindingMode.TwoWay);

    public OutlineDatePicker()
    {
        InitializeComponent();
    }

    public string PlaceholderEntry
    {
        get => (string)GetValue(PlaceholderEntryProperty);
        set => SetValue(PlaceholderEntryProperty, value);
    }

    public string DateFormatEntry
    {
        get => (string)GetValue(DateFormatEntryProperty);
        set => SetValue(DateFormatEntryProperty, value);
    }

    public string TextEntry
    {
        get => (string)GetValue(TextEntryProperty);
        set => SetValue(TextEntryProperty, value);
    }

    public bool VisibleCaption
    {
        get => (bool)GetValue(VisibleCaptionProperty);
        set => SetValue(VisibleCaptionProperty, value);
    }

    /// <summary>
    /// Focus always floats the caption, whatever the entry holds.
    /// </summary>
    private void box_entry_Focused(object sender, FocusEventArgs e)
    {
        EntryNotNull();
    }

    /// <summary>
    /// Non-empty text keeps the caption floated, while null or empty text sends it back. A sender
    /// that is not an Entry leaves the caption unchanged.
    /// </summary>
    private void box_entry_Unfocused(object sender, FocusEventArgs e)
    {
        if (sender is Entry entry)
        {
            if (!string.IsNullOrEmpty(entry.Text))
            {
                EntryNotNull();
                return;
            }
            EntryINull();
        }
    }

    private void EntryINull()
    {
        frame_caption.IsVisible = true;
        // Slides back to the caption's resting offset over 80 ms and restores the 15-point size.
        frame_caption.TranslateTo(0, 0, 80, Easing.Linear);
        label_placeholder.FontSize = 15;
    }

    private void EntryNotNull()
    {
        frame_caption.IsVisible = true;
        // Shifts the caption 10 units right and 18 up over 80 ms. The move is not awaited, so the
        // font drops from 15 to 12 at once.
        frame_caption.TranslateTo(10, -18, 80, Easing.Linear);
        label_placeholder.FontSize = 12;
    }

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        // Forwards the tap to the entry as focus.
        box_entry.Focus();
    }
}
