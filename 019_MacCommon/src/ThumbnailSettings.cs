/*
 * Holds the thumbnail preferences (show labels, default true, and size, default 128) in one lazily
 * created instance. Register hooks Redline's OnRegisterPreferences event. When that event fires,
 * the instance registers itself with the preference manager under "ThumbnailSettings". The
 * settings are saved as attributes of a ThumbnailOptions element and read back from that element.
 */
using System.Xml;
using System.Xml.Linq;
using Mirilix.Framework;

namespace Mac.Common
{
    public class ThumbnailSettings : IUserSettings
    {
        #region constants

        private const string PREFERENCES_NAME = "ThumbnailSettings";
        private const string THUMBNAIL_OPTIONS_NODE_NAME = "ThumbnailOptions";
        private const string SHOW_LABELS_OPTION_NAME = "ShowLabels";
        private const string SIZE_OPTION_NAME = "ThumbnailSize";
        private const int THUMBNAIL_DEFAULT_SIZE = 128;

        private static ThumbnailSettings s_oInstance;

        private ThumbnailSettings()
        {
            ShowLabels = true;
            Size = THUMBNAIL_DEFAULT_SIZE;
        }

        #endregion

        #region Public Members

        public static ThumbnailSettings Instance
        {
            get
            {
                // The first access creates the instance, and every later access returns that same
                // object.
                if (s_oInstance == null)
                    s_oInstance = new ThumbnailSettings();
                return s_oInstance;
            }
        }

        public void Register()
        {
            // Each call adds another handler, so calling it twice registers the preferences twice
            // for each event.
            Redline.OnRegisterPreferences += ThumbnailSettings_OnRegisterPreferences;
        }

        #endregion

        #region private methods

        private void ThumbnailSettings_OnRegisterPreferences()
        {
            Redline.Core.PreferenceManager.Register(PREFERENCES_NAME, this, true);
        }


        public bool ShowLabels { get; set; }
        public int Size { get; set; }

        /// <summary>
        /// Attributes with unknown names are skipped. A missing attribute leaves the current value,
        /// so defaults survive an older file.
        /// </summary>
        public void LoadUserSettings(XElement pXmlNode)
        {
            var options = pXmlNode.Element(THUMBNAIL_OPTIONS_NODE_NAME);
            foreach (var option in options.Attributes())
            {
                switch (option.Name.LocalName)
                {
                    case SHOW_LABELS_OPTION_NAME:
                        // bool.Parse ignores case and surrounding whitespace, so it reads back the
                        // "True" or "False" that SaveUserSettings writes. Any other text throws
                        // FormatException.
                        ShowLabels = bool.Parse(option.Value);
                        break;
                    case SIZE_OPTION_NAME:
                        // Gives the size in whatever unit the thumbnail view uses; for example
                        // "64" becomes Size 64. Text that is not an integer throws
                        // FormatException.
                        Size = int.Parse(option.Value);
                        break;
                }
            }
        }

        public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            // Writes the same element and attribute names that LoadUserSettings looks for, so
            // saved values load back.
            pXmlTextWriter.WriteStartElement(THUMBNAIL_OPTIONS_NODE_NAME);

            pXmlTextWriter.WriteAttributeString(SHOW_LABELS_OPTION_NAME, ShowLabels.ToString());
            pXmlTextWriter.WriteAttributeString(SIZE_OPTION_NAME, Size.ToString());

            pXmlTextWriter.WriteEndElement();
        }

        #endregion
    }
}
