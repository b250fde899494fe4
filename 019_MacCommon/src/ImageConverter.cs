/*
 * One-way binding converter from an image name to an NSImage made by ImageFactory, optionally
 * resized to a size fixed at construction. Non-string values give null, and ConvertBack throws.
 */
using System;
using AppKit;
using CoreGraphics;
using Xamarin.Forms;

namespace Mac.Common
{
    public class ImageConverter : IValueConverter
    {
        private CGSize? _targetSize;

        public ImageConverter(CGSize? pTargetSize = null)
        {
            _targetSize = pTargetSize;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is string name)
            {
                var image = ImageFactory.Current.Create(name);
                // ImageFactory returns null for an empty name, hence the check before setting
                // Size.
                if (image != null && _targetSize.HasValue)
                    image.Size = _targetSize.Value;
                return image;
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
