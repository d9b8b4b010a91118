/*
 * A vertical panel that shows categories as tappable chips for filtering. Setting ListKategori to
 * a non-null list runs the load steps chosen by ContentType, then the search setup.
 * BindingObjectKategori refills a FlexLayout with one chip per category, each carrying the item
 * serialized as JSON and a tap recognizer. A tap on a Frame whose ClassId holds such JSON toggles
 * that category in kategoriselected and swaps the Frame's colors to show the new state.
 */
using QuaneTor.Models;
using System.Text.Json;

namespace QuaneTor.Custom.Control;

public partial class ListFilterkategori : VerticalStackLayout
{
    const int jmldatatampil = 8;

    public ListFilterkategori()
    {
        InitializeComponent();
    }

    public static readonly BindableProperty TitleProperty = BindableProperty.Create(
        nameof(Title),
        typeof(string),
        typeof(ListFilterkategori));
    public string Title
    {
        get { return (string)GetValue(TitleProperty); }
        set { SetValue(TitleProperty, value); }
    }

    public static readonly BindableProperty ContentTypeProperty = BindableProperty.Create(
    nameof(ContentType),
    typeof(string),
    typeof(ListFilterkategori));
    public string ContentType
    {
        get { return (string)GetValue(ContentTypeProperty); }
        set { SetValue(ContentTypeProperty, value); }
    }

    /// <summary>
    /// The callback casts the bindable back to this control and passes it only the new list; the
    /// old value is not used.
    /// </summary>
    public static readonly BindableProperty ListKategoriProperty = BindableProperty.Create(
    nameof(ListKategori),
    typeof(List<KategoriberitapromkesModels>),
    typeof(ListFilterkategori),
    propertyChanged: (bindable, oldValue, newValue) =>
        ((ListFilterkategori)bindable).ListKategoriChanged((List<KategoriberitapromkesModels>)newValue));
    public List<KategoriberitapromkesModels> ListKategori
    {
        get { return (List<KategoriberitapromkesModels>)GetValue(ListKategoriProperty); }
        set { SetValue(ListKategoriProperty, value); }
    }

    // The load steps run on every change of ListKategori, through the setter or a XAML binding's
    // SetValue alike.
    private void ListKategoriChanged(List<KategoriberitapromkesModels> value)
    {
        // A null list loads nothing.
        if (value != null)
        {
            // Matching is exact and case-sensitive, so a null ContentType or a value such as
            // "Promosi" falls to default, which runs both loaders with edukasi first.
            switch (ContentType)
            {
                case "promosi":
                    Loadkategoripromosi();
                    break;

                case "edukasi":
                    Loadkategoriedukasi();
                    break;

                default:
                    Loadkategoriedukasi();
                    Loadkategoripromosi();
                    break;
            }
            // Search setup runs after the loaders on every branch.
            InitializePencarian();
        }
    }

    private void InitializePencarian()
    {
        
    }

    private async void Loadkategoriedukasi()
    {
    }

    private async void Loadkategoripromosi()
    {
    }

    private void BindingObjectKategori(List<KategoriberitapromkesModels> listitem, FlexLayout layout)
    {
        // The layout is emptied before refilling, so repeated calls replace the chips instead of
        // adding to them.
        layout.Children.Clear();
        layout.Clear();
        // A null list leaves the layout empty.
        if (listitem != null)
        {
            foreach (KategoriberitapromkesModels item in listitem)
            {
                Chipskategori chipskat = new Chipskategori()
                {
                    JsonTextContent = JsonSerializer.Serialize(item),
                    TextLabel = item.nama,
                    PaddingContent = new Thickness(8),
                };

                // Each chip gets its own recognizer, but all of them share one handler.
                TapGestureRecognizer tapGesture = new();
                tapGesture.Tapped += KategoriselectedTapped;
                chipskat.GestureRecognizers.Add(tapGesture);

                layout.Children.Add(chipskat);
            }
        }
    }
    /// <summary>
    /// kategoriselected keeps the selection across taps and rebuilds.
    /// </summary>
    List<KategoriberitapromkesModels> kategoriselected { get; set; } = [];
    List<KategoriberitapromkesModels> list_kat_edukasi { get; set; } = [];
    List<KategoriberitapromkesModels> list_kat_promosi { get; set; } = [];

    private void KategoriselectedTapped(object sender, TappedEventArgs e)
    {
        // Any other sender, or an empty ClassId, is ignored.
        if (sender is Frame frame && !string.IsNullOrEmpty(frame.ClassId))
        {
            var data = JsonSerializer.Deserialize<KategoriberitapromkesModels>(frame.ClassId);
            if (data != null)
            {
                // Each tap deserializes a new object, so a match is found by the (target, id)
                // pair, not by reference. Tapping the same chip twice first adds it and colors it
                // blue, then removes it and makes it transparent again.
                var exlist = kategoriselected.FirstOrDefault(x => x.target == data.target && x.id == data.id);
                if (exlist != null)
                {
                    kategoriselected.Remove(exlist);
                    frame.BackgroundColor = Colors.Transparent;
                    ((Label)frame.Content).TextColor = Colors.DodgerBlue;
                }
                else
                {
                    kategoriselected.Add(data);
                    frame.BackgroundColor = Colors.DodgerBlue;
                    ((Label)frame.Content).TextColor = Colors.White;
                }
            }
        }
    }

    private void input_cari_kategori_TextChanged(object sender, TextChangedEventArgs e)
    {
        // NewTextValue is the entry's text after the change.
        var searchkeyword = e.NewTextValue;
  
    }

}    
