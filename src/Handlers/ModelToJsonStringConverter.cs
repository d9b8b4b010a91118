/*
 * Turns a bound object into JSON text with System.Text.Json, or an empty string for null.
 * ConvertBack does the same thing, so both directions produce JSON text rather than an object.
 */
using System.Globalization;
using System.Text.Json;

namespace QuaneTor.Handlers;

public class ModelToJsonStringConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value == null)
        {
            return string.Empty;
        }  
        
        return JsonSerializer.Serialize(value);  
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value == null)
        {
            return string.Empty;
        } 

        return JsonSerializer.Serialize(value);  
    }
}
