/*
 * Picks a Style for the first bound value, a FrameworkElement, using the resource key in the
 * second bound value. When that key is not a string it returns null, and when no resource matches
 * it falls back to the style keyed MyDefaultStyleName.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace AppTransUI.Converts
{
    public class StyleConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            FrameworkElement element = values[0] as FrameworkElement;
            string resourceKey = values[1] as string;
            if (resourceKey == null)
            {
                return null;
            }

            // TryFindResource searches from the element up through its resource scopes and returns
            // null when nothing matches. The cast throws if the key names a resource that is not a
            // Style.
            Style style = (Style)element.TryFindResource(resourceKey);
            if (style == null)
            {
                style = (Style)element.TryFindResource("MyDefaultStyleName");
            }
            return style;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
