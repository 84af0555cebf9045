/*
 * Converts a double width into a Thickness with that width negated on one side; converting back
 * throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Intromat.Converters
{
    public class WidthToMarginConverter : IValueConverter
    {
        public bool Side { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var w = (double) value;
            // Side true negates the left margin and false the right one, so width 20 gives
            // (-20,0,0,0) or (0,0,-20,0).
            return Side ? new Thickness(-w, 0, 0, 0) : new Thickness(0, 0, -w, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
