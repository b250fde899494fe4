/*
 * Settings object that reads itself from an XElement and writes itself through an XmlTextWriter.
 */
using System.Xml;
using System.Xml.Linq;

namespace Mirilix.Framework
{
    public interface IUserSettings
    {
        void LoadUserSettings(XElement pXmlNode);

        void SaveUserSettings(XmlTextWriter pXmlTextWriter);
    }
}
