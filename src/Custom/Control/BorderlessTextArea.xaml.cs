/*
 * A grid-based text area exposing bindable Text, InputHeight, Placeholder and Title properties; as
 * the user types, the TextChanged handler shows or hides lbtitle, so the title appears once there
 * is text.
 */
using System.ComponentModel;
using Microsoft.Maui.Graphics;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls.Shapes;

namespace QuaneTor.Custom.Control;

public partial class BorderlessTextArea : Grid
{

    public static readonly BindableProperty TextProperty =
    BindableProperty.Create(nameof(Text), typeof(string), typeof(BorderlessTextArea));

    /// <summary>
    /// Created without a default value, so an unset InputHeight reads as 0.
    /// </summary>
    public static readonly BindableProperty InputHeightProperty =
    BindableProperty.Create(nameof(InputHeight), typeof(int), typeof(BorderlessTextArea));



    /// <summary>
    /// Registered with a default of true, but the VisibleTitle getter below computes its value from
    /// Text instead of reading this property.
    /// </summary>
    public static readonly BindableProperty VisibleTitleProperty =
        BindableProperty.Create(nameof(VisibleTitle), typeof(bool), typeof(BorderlessTextArea), true);

    public static readonly BindableProperty PlaceholderProperty =
    BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(BorderlessTextArea));

    public static readonly BindableProperty TitleProperty =
        BindableProperty.Create(nameof(Title), typeof(string), typeof(BorderlessTextArea));



    public BorderlessTextArea()
    {
        InitializeComponent();
    }

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }


    public int InputHeight
    {
        get => (int)GetValue(InputHeightProperty);
        set => SetValue(InputHeightProperty, value);
    }


    public bool VisibleTitle
    {
        get
        {
            // IsNullOrWhiteSpace alone decides the outcome: null, "" and "  " give false, while
            // "a" gives true.
            if (string.IsNullOrEmpty(Text) || string.IsNullOrWhiteSpace(Text))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

    }

    public string Placeholder
    {
        get => (string)GetValue(PlaceholderProperty);
        set => SetValue(PlaceholderProperty, value);
    }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    private void PlaceholderToTitle(Editor inputan)
    {
        // A null editor leaves lbtitle as it is.
        if (inputan != null)
        {
            // The first test decides for any non-null text, so a text of only spaces also makes
            // lbtitle visible.
            if (!string.IsNullOrEmpty(inputan.Text) || !string.IsNullOrWhiteSpace(inputan.Text))
            {
                lbtitle.IsVisible = true;
            }
            else
            {
                lbtitle.IsVisible = false;
            }

        }
    }

    private void Entry_TextChanged(object sender, TextChangedEventArgs e)
    {
        // The "as" cast yields null for a sender that is not an Editor, and PlaceholderToTitle
        // then does nothing.
        PlaceholderToTitle(sender as Editor);
    }
}
