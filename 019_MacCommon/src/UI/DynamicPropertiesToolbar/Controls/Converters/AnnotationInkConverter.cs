/*
 * Maps a bool that marks an ink annotation as highlighter or pen to a display value for the
 * requested target type. Asking for a string yields a localized label, and asking for an
 * IThemedIcon yields a flyout image. Any other target type yields null, and converting back is not
 * supported.
 */
using CoreLocBind = Mirilix.Core.Localization.CoreLocBind;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components;
using PlatformCommon;
using System;
using Xamarin.Forms;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.Converters
{
    public class AnnotationInkConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxing means the bound value must be a boxed bool; a null or another type throws
            // here rather than falling through to null.
            var boolIsInkHighlighter = (bool)value;

            // The target type alone picks the output kind, so one converter instance can serve
            // both the label binding and the icon binding.
            if(targetType == typeof(string))
            {
                return (boolIsInkHighlighter) ?
                       CoreLocBind.Strings.StrHighlighter :
                       CoreLocBind.Strings.StrPen;
            }
            else if(targetType == typeof(IThemedIcon))
            {
                // The highlighter uses the line-weight image and the pen uses the CAD line image,
                // both fetched from the shared flyout icon manager.
                return (boolIsInkHighlighter) ?
                       Controls.SubjectLayer.SubjectLayerFlyoutIconManager.GetFlyoutImage(SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.HighlighterLineWeight) :
                       Controls.SubjectLayer.SubjectLayerFlyoutIconManager.GetFlyoutImage(SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.PenCadLine);
            }

            // Reached for any target type other than string or IThemedIcon.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
