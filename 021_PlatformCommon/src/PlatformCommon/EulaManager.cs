/*
 * Records and checks acceptance of an end-user license agreement by pairing the OS user name with
 * a sum of the agreement file's characters, and keeps both in user preferences. The constructor
 * registers the instance as the settings handler for "Eula". SetEulaAcceptanceData captures the
 * current user and checksum when the agreement is accepted. ValidateForPriorEulaAcceptance later
 * compares them with the current user and file.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using Foundation;
using ValviDor.Model.Core;
using Mirilix.Types.Core.Interfaces;

namespace PlatformCommon
{
  public class EulaManager : IEulaManager
  {
    private const string KEY_USER = "User";
    private const string KEY_ACCEPTED_VERSION = "AcceptedVersion";
    private const string KEY_CHECKSUM = "Checksum";
    
    private string _user;
    private string _acceptedVersion;
    private int _checksum;

    public EulaManager()
    {
      _user = null;
      _acceptedVersion = null;
      _checksum = 0;

      Mirilix.Framework.Redline.Core.PreferenceManager.Register("Eula", this /* IUserSettings */, true);
    }

    /// <summary>
    /// Sets the eula acceptance data.
    /// </summary>
    /// <param name="pEulaPath">The path to the Eula's RTF.</param>
    public void SetEulaAcceptanceData(string pEulaPath)
    {
      _user = Environment.UserName;
      _checksum = MeasureEulaChecksum(pEulaPath);
    }

    /// <summary>
    /// Checks if the user has accepted this eula previously
    /// </summary>
    /// <param name="pEulaPath">The path to the Eula's RTF.</param>
    /// <returns></returns>
    public bool ValidateForPriorEulaAcceptance(string pEulaPath)
    {
      // A stored user that differs from the current one fails before the file is read; a fresh
      // instance has a null user until settings are loaded.
      if (_user != Environment.UserName)
      {
        return false;
      }
      if (_checksum == MeasureEulaChecksum(pEulaPath))
      {
        return true;
      }
      return false;
    }

    private int MeasureEulaChecksum(string eulaPath)
    {
      // Adds the numeric codes of characters up to 255 and skips the rest, e.g. "Ab" gives 65 + 98
      // = 163; reordering the characters gives the same sum.
      var eula = 0;
      var rtfContents = NSData.FromFile(eulaPath).ToString();

      for(int i = 0; i < rtfContents.Length; i++)
      { 
        var c = rtfContents[i];
        if (c <= 255)
        {
          eula += Convert.ToByte(c);
        }
      }
      
      return eula;
    }

    #region IUserSettings

    public void LoadUserSettings(XElement pXel)
    {
      foreach (var xel in pXel.Elements())
      {
        var key = xel.Name.ToString();
        var value = xel.Value;

        switch (key)
        {
          case KEY_USER:
            _user = value;
            break;
          case KEY_ACCEPTED_VERSION:
            _acceptedVersion = value;
            break;
          case KEY_CHECKSUM:
            // If parsing fails, TryParse leaves the checksum at 0.
            Int32.TryParse(value, out _checksum);
            break;
        }
      }
    }

    public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
    {
      // Nothing is written until a user has been recorded, so an agreement that was never accepted
      // leaves no entries.
      if (String.IsNullOrEmpty(_user))
        return;

      pXmlTextWriter.WriteElementString(KEY_USER, _user);
      pXmlTextWriter.WriteElementString(KEY_ACCEPTED_VERSION, _acceptedVersion);
      pXmlTextWriter.WriteElementString(KEY_CHECKSUM, _checksum.ToString());
    }

    #endregion
  }
}
