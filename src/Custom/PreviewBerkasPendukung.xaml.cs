using CommunityToolkit.Maui.Views;
using QuaneTor.Models;

namespace QuaneTor.Custom;

/// <summary>
/// popup pratinjau berkas pendukung laporan
/// </summary>
public partial class PreviewBerkasPendukung : Popup
{
    public PreviewBerkasPendukung(BerkasPendukungModelsFull item)
    {
        InitializeComponent();
        label_nama_berkas.Text = item?.filename;

        // Only pictures are previewed; other files show their name and a note.
        string path = item?.filenya?.url;
        if (!string.IsNullOrEmpty(path) && General.imageExt.Contains(Path.GetExtension(path), StringComparer.OrdinalIgnoreCase))
        {
            gambar_berkas.Source = ImageSource.FromFile(path);
            gambar_berkas.IsVisible = true;
        }
        else
        {
            label_info.IsVisible = true;
        }
    }

    private void TutupPreview(object sender, EventArgs e)
    {
        // The caller re-enables its page only on true, so closing always returns true.
        Close(true);
    }
}
