namespace QuaneTor.Helpers;

/// <summary>
/// tampilkan indikator loading selama data dimuat
/// </summary>
public static class Loadingdatahelpers
{
    /// <summary>
    /// isLoading true: indikator jalan dan elemen disembunyikan;
    /// false: indikator berhenti dan elemen ditampilkan lagi
    /// </summary>
    public static void LoadIndicatorEvent(ActivityIndicator indicator, List<object> elements, bool isLoading = true)
    {
        if (indicator != null)
        {
            indicator.IsRunning = isLoading;
            indicator.IsVisible = isLoading;
        }

        if (elements == null) return;
        foreach (var item in elements)
        {
            if (item is VisualElement element)
            {
                element.IsVisible = !isLoading;
            }
        }
    }
}
