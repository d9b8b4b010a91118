// Stand-in for FFImageLoading.Maui (CachedImage): not the real library; only the members this app uses.
// It holds its values only; there is no image loading or caching.
using System.ComponentModel;

namespace FFImageLoading.Maui;

public class CachedImage : View
{
    public static readonly BindableProperty SourceProperty =
        BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(CachedImage), null);

    public static readonly BindableProperty AspectProperty =
        BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(CachedImage), Aspect.AspectFit);

    public static readonly BindableProperty DownsampleToViewSizeProperty =
        BindableProperty.Create(nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);

    [TypeConverter(typeof(ImageSourceConverter))]
    public ImageSource? Source
    {
        get => (ImageSource?)GetValue(SourceProperty);
        set => SetValue(SourceProperty, value);
    }

    public Aspect Aspect
    {
        get => (Aspect)GetValue(AspectProperty);
        set => SetValue(AspectProperty, value);
    }

    public bool DownsampleToViewSize
    {
        get => (bool)GetValue(DownsampleToViewSizeProperty);
        set => SetValue(DownsampleToViewSizeProperty, value);
    }
}
