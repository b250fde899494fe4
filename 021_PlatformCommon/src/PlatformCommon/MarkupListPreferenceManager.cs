/*
 * Connects the markup list's user settings to the preference manager under the key "MarkupList".
 * Loading is split into two steps: LoadUserSettings only keeps the XML element, and LoadSettings
 * later passes it to the markup list. LoadSettings therefore must run after LoadUserSettings.
 */
using System.Xml;
using System.Xml.Linq;
using Mirilix.Framework;

namespace PlatformCommon
{
	/// <summary>
	/// Summary description for MarkupListPreferenceManager.
	/// </summary>
	public class MarkupListPreferenceManager : IUserSettings
	{
		//
		// Construct/Destruct
		//
		public MarkupListPreferenceManager()
		{
			Redline.Core.PreferenceManager.Register("MarkupList", this, false);
		}

		//
		// Methods
		//
		XElement m_oXMLNode;
		public void LoadUserSettings(XElement pXmlNode)
		{
			m_oXMLNode = pXmlNode;
		}

		/// <summary>
		/// Saving writes straight from the markup list, without using the stored element.
		/// </summary>
		public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
		{
			AApplicationBase.Core.MarkupList.SaveUserSettings(pXmlTextWriter);
		}
		
		public void LoadSettings()
		{
			AApplicationBase.Core.MarkupList.LoadUserSettings(m_oXMLNode);
		}
	}
}
