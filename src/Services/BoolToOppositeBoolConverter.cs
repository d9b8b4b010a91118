/*
 * Value converter for bindings that negates a bound boolean. It rejects any non-boolean target and
 * gives null when converting back.
 */
using System.Globalization;

namespace QuaneTor.Services;
public class BoolToOppositeBoolConverter : IValueConverter
{

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (targetType != typeof(bool))
        {
            throw new InvalidOperationException("The target must be a boolean");
        }

        return !(bool)value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return null;
    }
}
