/*
 * One-way binding converter turning an image name into an NSImage of its dark-theme variant
 * through ThemeIdentifier.ToDark. Non-string values, null included, give null, and ConvertBack
 * always throws.
 */
using System;
using Mirilix.Core.Image;
using Xamarin.Forms;

namespace Mac.Common
{
    public class DarkImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is string name))
                return null;

             return ImageFactory.Current.Create(ThemeIdentifier.ToDark(name));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
