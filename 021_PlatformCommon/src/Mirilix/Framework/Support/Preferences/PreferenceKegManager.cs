using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
namespace Mirilix.Framework.Support.Preferences
{
	public class PreferenceKegManager : IUserSettings
	{
		private const String KEY_ACTIVE_PANEL = "ActivePanel";
		private DateTime m_oDeployTimeStamp = DateTime.MinValue;

		private string m_sActivePanel = "General";
	
		public PreferenceKegManager()
		{
			Framework.Redline.Core.PreferenceManager.Register ("PreferencesDictionary", this, true);
		}


		public string ActivePanel
		{
			get { return m_sActivePanel; }
			set { m_sActivePanel = value; }
		}

		#region IUserSettings

		/// <summary>
		/// The order matters. The stored deploy time is read first, then local settings are loaded,
		/// and then the shared file is imported only if it is newer, so it overrides the local
		/// values.
		/// </summary>
		public void LoadUserSettings(XElement pXmlNode)
		{
			//Load the last time we loaded server preferences contents if we have it otherwise just use minimum datetime
			XElement oDeployTimeStampNode = pXmlNode.Element( "DeployTimeStamp" );
			if (oDeployTimeStampNode != null)
			{
				long iTicks;
				// The stored value is DateTime ticks. A missing or unparsable value falls back to
				// MinValue, which lets any existing shared file count as newer.
				if (Int64.TryParse(oDeployTimeStampNode.Value, out iTicks))
					m_oDeployTimeStamp = new DateTime( iTicks );
				else
					m_oDeployTimeStamp = DateTime.MinValue;
			}
			else
			{
				m_oDeployTimeStamp = DateTime.MinValue;
			}
	
			XElement oActivePanel = pXmlNode.Element(KEY_ACTIVE_PANEL);
			if ( oActivePanel != null && oActivePanel.Value != null )
				m_sActivePanel = oActivePanel.Value;
			else
				m_sActivePanel = "General";
			
			//Load the current settings
			PDF.APreferences.Keg.LoadUserSettings( pXmlNode, false );

			//Look to see if there is an updated server preference file and load it instead
			string sAppPath = System.Environment.GetFolderPath (Environment.SpecialFolder.CommonApplicationData);
			string sServerSidePrefsPath = Path.Combine(sAppPath + "/Mirilix Software/Redline/", "RevuPreferences.xml");
			if (File.Exists( sServerSidePrefsPath ))
			{
				DateTime oTimeStamp = File.GetLastWriteTime( sServerSidePrefsPath );
				// The comparison is strict, so a shared file that is unchanged since its last
				// import is not imported again.
				if (oTimeStamp > m_oDeployTimeStamp)
				{
					PDF.APreferences.Keg.Import( sServerSidePrefsPath );
					m_oDeployTimeStamp = oTimeStamp;
				}
			}
		}
		
		public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
		{
			Mirilix.PDF.APreferences.Keg.SaveUserSettings( pXmlTextWriter );

			//If the server preference file was used before save that out also
			if (m_oDeployTimeStamp > DateTime.MinValue)
				pXmlTextWriter.WriteElementString("DeployTimeStamp", m_oDeployTimeStamp.Ticks.ToString());

            pXmlTextWriter.WriteElementString( KEY_ACTIVE_PANEL, m_sActivePanel );
        }
		#endregion IUserSettings
	}
}
