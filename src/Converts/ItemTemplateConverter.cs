/*
 * Resolves a multi-binding to an application-wide resource. The second bound value is the resource
 * key, and a non-string key yields null.
 */
using System;
using System.Windows;

namespace AppTransUI.Converts
{
    public class ItemTemplateConverter :System.Windows.Data.IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object element = values[0];
            string resourceKey = values[1] as string;
            if (resourceKey == null)
            {
                return null;
            }
            // FindResource throws when the key is missing, so an unknown key makes the conversion
            // fail instead of returning null.
            object data = Application.Current.FindResource(resourceKey);

            return data;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion is one-way only; any attempt to push a value back through the binding
            // throws.
            throw new NotSupportedException();
        }
    }
}
