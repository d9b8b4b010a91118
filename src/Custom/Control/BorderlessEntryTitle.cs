namespace QuaneTor.Custom.Control;

/// <summary>
/// inputan tanpa border untuk tanggal dan tahun di SplitKalenderEntry
/// </summary>
public class BorderlessEntryTitle : BorderlessEntry
{
}
