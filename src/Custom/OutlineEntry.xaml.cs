/*
 * A Grid-based input control whose bindable properties carry keyboard type, placeholder, text,
 * required and read-only flags, and caption visibility. When the inner entry gains focus, or loses
 * it while holding text, the caption frame slides up and right and the placeholder label shrinks
 * to 12. When it loses focus while empty, the frame slides back and the label returns to 15.
 * Tapping the control focuses the entry, which leads into the same path.
 */
namespace QuaneTor.Custom;

[Microsoft.Maui.Controls.Xaml.XamlCompilation(Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class OutlineEntry : Grid
{
    public OutlineEntry()
	{
        InitializeComponent();
    }
	public static readonly BindableProperty KeyboardTypeEntryProperty = BindableProperty.Create(nameof(KeyboardTypeEntry), typeof(Keyboard), typeof(OutlineEntry), Keyboard.Text);

	public Keyboard KeyboardTypeEntry
	{
        get { return (Keyboard)GetValue(KeyboardTypeEntryProperty); }
        set { SetValue(KeyboardTypeEntryProperty, value); }
    }
    public static readonly BindableProperty PlaceholderEntryProperty = BindableProperty.Create(nameof(PlaceholderEntry), typeof(string), typeof(OutlineEntry), "");

	public string PlaceholderEntry
	{
		get { return (string)GetValue(PlaceholderEntryProperty); }
		set { SetValue(PlaceholderEntryProperty, value); }
	}
    public static readonly BindableProperty TextEntryProperty = BindableProperty.Create(nameof(TextEntry), typeof(string), typeof(OutlineEntry), "");

	public string TextEntry
	{
		get { return (string)GetValue(TextEntryProperty); }
		set { SetValue(TextEntryProperty, value); }
	}

	public static readonly BindableProperty IsRequiredEntryProperty = BindableProperty.Create(nameof(IsRequiredEntry), typeof(bool), typeof(OutlineEntry), false);
    public bool IsRequiredEntry
    {
        get { return (bool)GetValue(IsRequiredEntryProperty); }
        set { SetValue(IsRequiredEntryProperty, value); }
    }
    public static readonly BindableProperty InputReadOnlyProperty = BindableProperty.Create(nameof(InputReadOnly), typeof(bool), typeof(OutlineEntry), false);

	public bool InputReadOnly
	{
        get { return (bool)GetValue(InputReadOnlyProperty); }
        set { SetValue(InputReadOnlyProperty, value); }
    }
    /// <summary>
    /// Read only inside the focus handlers, so a change takes effect at the next focus change.
    /// </summary>
    public static readonly BindableProperty isVisibleCaptionProperty = BindableProperty.Create(nameof(isVisibleCaption), typeof(bool), typeof(OutlineEntry), true);

    public bool isVisibleCaption
    {
        get { return (bool)GetValue(isVisibleCaptionProperty); }
        set { SetValue(isVisibleCaptionProperty, value); }
    }
    /// <summary>
    /// Focus always floats the caption, even while the entry is still empty.
    /// </summary>
    private void box_entry_Focused(object sender, FocusEventArgs e)
    {
        EntryNotNull();
    }

    private void box_entry_Unfocused(object sender, FocusEventArgs e)
    {
        // Only an Entry sender is handled; any other sender leaves the caption where it was.
        if (sender is Entry S_Entry)
        {
            // Both null and "" count as empty, so the placeholder drops back inside the field.
            if (String.IsNullOrEmpty(S_Entry.Text))
            {
                EntryINull();
            }
            else
            {
                EntryNotNull();
            }
        }
    }

    void EntryINull()
    {
        frame_caption.IsVisible = this.isVisibleCaption;
        // Offset (0,0) is the frame's laid-out position; the 80 ms animation is not awaited, so
        // the method returns while it runs.
        frame_caption.TranslateTo(0, 0, 80, Easing.Linear);
        label_placeholder.FontSize = 15;
    }
    void EntryNotNull()
    {
        frame_caption.IsVisible = this.isVisibleCaption;
        // Moves the caption 10 right and 18 up from its laid-out position.
        frame_caption.TranslateTo(10, -18, 80, Easing.Linear);
        label_placeholder.FontSize = 12;
    }

    private void Entry_TextChanged(object sender, TextChangedEventArgs e)
    {
    }

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        box_entry.Focus();
    }
}
