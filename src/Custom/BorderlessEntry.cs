/*
 * An Entry subclass whose font size ignores the system's text scaling, because the constructor
 * turns font auto-scaling off.
 */
namespace QuaneTor.Custom;

public class BorderlessEntry : Entry
{
    public BorderlessEntry()
	{
		TextChanged += BorderlessEntry_TextChanged;
        FontAutoScalingEnabled = false;
    }

    private void BorderlessEntry_TextChanged(object? sender, TextChangedEventArgs e)
    {

    }
}
