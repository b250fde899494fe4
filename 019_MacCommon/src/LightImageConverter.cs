/*
 * One-way binding converter mapping an image name to an NSImage of its light-theme variant via
 * ThemeIdentifier.ToLight. Anything that is not a string yields null; ConvertBack always throws.
 */
using System;
using Mirilix.Core.Image;
using Xamarin.Forms;

namespace Mac.Common
{
    public class LightImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is string name))
                return null;

             return ImageFactory.Current.Create(ThemeIdentifier.ToLight(name));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
