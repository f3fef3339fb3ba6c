/*
 * Converts between a Uri and its path text for data binding: Convert returns the Uri's
 * LocalPath, and ConvertBack builds a new Uri from the string.
 */
using System;
using System.Windows.Data;

namespace WpfApplication1.Model
{
    [ValueConversion(typeof(string), typeof(Uri))]
    public class UriToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
         object parameter, System.Globalization.CultureInfo culture)
        {
            Uri uri = (Uri)value;
            return uri.LocalPath;
        }
        public object ConvertBack(object value, Type targetType,
          object parameter, System.Globalization.CultureInfo culture)
        {
            string s = (string)value;
            // The Uri constructor throws UriFormatException when given a relative path.
            return new Uri(s);
        }
    }
}
