/*
 * Lists the stored server entries and lets the user make one of them active. Entries are loaded
 * from SQLite into a list that is bound to the view. A checkbox change marks only the matching
 * entry active and writes every entry back. Tapping a row's label toggles that row's checkbox.
 */
using QuaneTor.Models;

namespace QuaneTor.Custom;

public partial class GantiServerPage : ContentPage
{
    private List<ServerAkses> _listServer { get; set; } = new List<ServerAkses>();

    public GantiServerPage()
    {
        InitializeComponent();
        LoadAllServer();
    }

    protected void LoadAllServer()
    {
        _listServer = App.SQLiteServer.LoadAll().ToList();
        BindingSourceServer();
    }

    /// <summary>
    /// Runs on both check and uncheck, so the sender's entry ends up active either way. If no
    /// Server equals the ClassId, every entry is cleared.
    /// </summary>
    private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        var checkbox = sender as CheckBox;
        if (checkbox != null)
        {
            foreach (ServerAkses item in _listServer)
            {
                item.IsAktif = false;
                if (item.Server == checkbox.ClassId)
                {
                    item.IsAktif = true;
                }
                // Disimpan ke SQLite, karena ServerName membaca server aktif dari sana.
                App.SQLiteServer.UpdateData(item);
            }
           
        }
        BindingSourceServer();
    }

    private void BindingSourceServer()
    {
        // Clearing first makes the view take the same list instance as a new source, so in-place
        // IsAktif changes are redrawn.
        listserver.ItemsSource = null;
        listserver.ItemsSource = _listServer;
    }

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        // The label must sit directly in a HorizontalStackLayout with the checkbox; any other
        // parent leaves the tap without effect.
        var stacklayout = (sender as Label).Parent as HorizontalStackLayout;
        if (stacklayout != null)
        {
            var checkBox = stacklayout.Children.OfType<CheckBox>().FirstOrDefault();
            if (checkBox != null)
            {
                checkBox.IsChecked = checkBox.IsChecked == true ? false : true;
            }
        }
    }
}
