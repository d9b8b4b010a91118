/*
 * A Grid-based control that exposes two integer bindable properties, Tanggal and Tahun. Both bind
 * two-way by default, so changes made in the control flow back to the bound source. Its layout
 * comes from XAML loaded in the constructor.
 */
namespace QuaneTor.Custom.Control;

public partial class SplitKalenderEntry : Grid
{
    /// <summary>
    /// Registering the property under the name "Tanggal" lets XAML and bindings resolve it through
    /// the Tanggal wrapper below.
    /// </summary>
    public static readonly BindableProperty TanggalProperty =
    BindableProperty.Create(
        propertyName: "Tanggal",
        returnType: typeof(int),
        declaringType: typeof(SplitKalenderEntry),
        defaultValue: null,
        defaultBindingMode: BindingMode.TwoWay);

    public static readonly BindableProperty TahunProperty =
        BindableProperty.Create(
            propertyName: "Tahun",
            returnType: typeof(int),
            declaringType: typeof(SplitKalenderEntry),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay);


    public int Tanggal
    {
        get { return (int)GetValue(TanggalProperty); }
        set { SetValue(TanggalProperty, value); }
    }

    public int Tahun
    {
        get { return (int)GetValue(TahunProperty); }
        set { SetValue(TahunProperty, value); }
    }
    public SplitKalenderEntry()
	{
		InitializeComponent();
	}

    private void DtBulanLahir_SelectedIndexChanged(object sender, EventArgs e)
    {

    }
}
