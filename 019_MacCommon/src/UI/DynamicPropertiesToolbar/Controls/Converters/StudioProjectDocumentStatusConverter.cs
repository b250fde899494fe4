/*
 * Maps a Studio project file state to an icon or a localized status string, depending on the
 * requested target type. A second converter in the file swaps empty text for a placeholder string
 * and swaps it back. Both converters are stateless apart from their fields: the icons are static
 * and shared by every instance, and the placeholder text is set per instance at construction.
 */
using CoreLocBind = Mirilix.Core.Localization.CoreLocBind;
using Mirilix.MacCommon.Properties;
using Mirilix.Studio.Client.SDK.Projects;
using PlatformCommon;
using System;
using Xamarin.Forms;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.Converters
{
    public class StudioProjectDocumentStatusConverter : IValueConverter
    {
        /// <summary>
        /// The four state icons are built once per process and reused by every instance. Each pairs
        /// a dark and a light image.
        /// </summary>
        private static readonly IThemedIcon AVAILABLE_ICON = new ThemedIcon(ResourcesMac.IconLock_Dark, ResourcesMac.IconLock_Light);
        private static readonly IThemedIcon CHECKED_OUT_ICON = new ThemedIcon(ResourcesMac.UserCheckedOutIconDark, ResourcesMac.UserCheckedOutIconLight);
        private static readonly IThemedIcon CHECKED_OUT_BY_ME_ICON = new ThemedIcon(ResourcesMac.CheckoutFileIconDark, ResourcesMac.CheckoutFileIconLight);
        private static readonly IThemedIcon IN_SESSION_ICON = new ThemedIcon(ResourcesMac.IconStudioSession_Dark, ResourcesMac.IconStudioSession_Light);

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The target type chooses between icon and text; the same state value drives both.
            if (targetType == typeof(IThemedIcon))
            {
                // The value must be a boxed ProjectFileState, since unboxing null throws.
                switch((ProjectFileState)value)
                {
                    case ProjectFileState.Available:
                        return AVAILABLE_ICON;

                    case ProjectFileState.CheckedOut:
                        return CHECKED_OUT_ICON;

                    case ProjectFileState.CheckedOutBySelf:
                        return CHECKED_OUT_BY_ME_ICON;

                    case ProjectFileState.InSession:
                        return IN_SESSION_ICON;
                }
            }
            else if (targetType == typeof(string))
            {
                switch((ProjectFileState)value)
                {
                    case ProjectFileState.Available:
                        return CoreLocBind.Strings.StrAvailable;

                    case ProjectFileState.CheckedOut:
                        // CheckedOut means another user holds the file, unlike CheckedOutBySelf
                        // below.
                        return CoreLocBind.Strings.StrFileIsCurrentlyCheckedOutByAnotherUser;

                    case ProjectFileState.CheckedOutBySelf:
                        return CoreLocBind.Strings.StrCheckedOut;

                    case ProjectFileState.InSession:
                        return CoreLocBind.Strings.StrInSession;
                }
            }

            // Reached for an unsupported target type or for a state that no case above lists.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Shows a placeholder, a single space by default, in place of null or empty text, and maps
    /// that placeholder back to an empty string.
    /// </summary>
    public class EmptyStringConverter : IValueConverter
    {
        /// <summary>
        /// The placeholder text is used both for display and to spot the placeholder when
        /// converting back.
        /// </summary>
        private string _default;

        public EmptyStringConverter(string defaultString = " ")
        {
            _default = defaultString;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any value is shown through ToString. For example, null or "" shows as " ", while 0
            // shows as "0".
            return !string.IsNullOrEmpty(value?.ToString()) ? value.ToString() : _default;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Text equal to the placeholder becomes "", other text passes through, and null stays
            // null.
            return value?.ToString() == _default ? "" : value?.ToString();
        }
    }
}
