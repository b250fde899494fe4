/*
 * Records, for each dialog name, whether the dialog should be shown again and which result to
 * reuse when it is not, and persists this as user settings. Lookups add a default entry (show
 * again, no result) for unknown names, so every queried dialog also ends up in the saved settings.
 * LoadUserSettings reads one child element per dialog, and SaveUserSettings writes the same shape
 * back: a dialog-name element that holds ShowAgain text and DialogResult as an integer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using PlatformCommon;

namespace Mirilix.Framework.Support.DialogShowAgain
{
    public class DialogShowAgainManager : IDialogShowAgainManager , IUserSettings
    {
        private class ShowAgainItem
        {
            public ShowAgainItem(bool pShowAgain, DialogResult pDialogResult)
            {
                ShowAgain = pShowAgain;
                DialogResult = pDialogResult;
            }

            public Boolean ShowAgain { get; internal set; }

            public DialogResult DialogResult { get; internal set; }
        }

        private Dictionary<String, ShowAgainItem> m_oShowAgainHash;

        public DialogShowAgainManager() 
        {
            m_oShowAgainHash = new Dictionary<string, ShowAgainItem>();
            Redline.Core.PreferenceManager.Register("ShowAgainDialogs", this, true);
        }

        public Boolean ShowAgain(String pDialogName)
        {
            if(!m_oShowAgainHash.ContainsKey(pDialogName))
            {
                // An unknown name is stored as shown-again with DialogResult.None, so the call
                // returns true and the dialog is saved with the other entries.
                m_oShowAgainHash.Add(pDialogName, new ShowAgainItem(true, DialogResult.None));
            }
            return m_oShowAgainHash[pDialogName].ShowAgain;
        }

        public DialogResult GetShowAgainDialogResult(String pDialogName)
        {
            // Same default insertion as ShowAgain, so a dialog never seen before yields
            // DialogResult.None.
            if (!m_oShowAgainHash.ContainsKey(pDialogName))
            {
                m_oShowAgainHash.Add(pDialogName, new ShowAgainItem(true, DialogResult.None));
            }
            return m_oShowAgainHash[pDialogName].DialogResult;
        }

        public void SetShowAgain(String pDialogName, Boolean pValue)
        {
            if (!m_oShowAgainHash.ContainsKey(pDialogName))
            {
                m_oShowAgainHash.Add(pDialogName, new ShowAgainItem(pValue, DialogResult.None));
            }
            else
            {
                // Changes only the flag and keeps any DialogResult already stored for the dialog.
                m_oShowAgainHash[pDialogName].ShowAgain = pValue;
            }
        }

        public void SetShowAgain(String pDialogName, Boolean pValue, DialogResult pDialogResult)
        {
            if (!m_oShowAgainHash.ContainsKey(pDialogName))
            {
                m_oShowAgainHash.Add(pDialogName, new ShowAgainItem(pValue, pDialogResult));
            }
            else
            {
                // Replaces the whole entry, so both the flag and the stored result are
                // overwritten.
                m_oShowAgainHash[pDialogName] = new ShowAgainItem(pValue, pDialogResult);
            }
        }

        public void ResetAll()
        {
            // Turns every flag back on but leaves stored results in place, so HasHiddenMessages
            // becomes false afterwards.
            var keys = m_oShowAgainHash.Keys.ToList();
            foreach(String key in keys)
            {
                m_oShowAgainHash[key].ShowAgain = true;
            }
        }

        public Boolean HasHiddenMessages
        {
            get
            {
                // Returns true as soon as one entry has ShowAgain false; an empty map gives false.
                foreach (String key in m_oShowAgainHash.Keys)
                {
                     if(!m_oShowAgainHash[key].ShowAgain)
                     {
                         return true;
                     }
                }

                return false;
            }
        }

        #region Implementation of IUserSetting
        public void LoadUserSettings(XElement pXmlNode)
        {
            foreach (XElement child in pXmlNode.Elements())
            {
                string dialogName = child.Name.LocalName;
                XElement showAgainElm = child.Element("ShowAgain");
                XElement dialogResultElm = child.Element("DialogResult");

                ShowAgainItem item;
                // An element lacking either child is read in the plain form, where its text is the
                // flag itself: <Name>False</Name> loads as hidden with DialogResult.Yes.
                // Boolean.Parse throws on text other than true or false.
                if (showAgainElm == null || dialogResultElm == null)
                {
                    item = new ShowAgainItem(Boolean.Parse(child.Value), DialogResult.Yes);
                }
                else
                {
                    // The stored integer is cast straight back to the enum, which matches how
                    // SaveUserSettings writes it.
                    item = new ShowAgainItem(Boolean.Parse(showAgainElm.Value), (DialogResult)Int32.Parse(dialogResultElm.Value));
                }

                // Indexer assignment lets loaded entries overwrite entries that earlier lookups
                // already created.
                m_oShowAgainHash[dialogName] = item;
            }
        }

        public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            foreach (String dialogName in m_oShowAgainHash.Keys)
            {
                ShowAgainItem item = m_oShowAgainHash[dialogName];
                // Each dialog name is used directly as the element name, and LoadUserSettings
                // reads it back through LocalName.
                pXmlTextWriter.WriteStartElement(dialogName);
                pXmlTextWriter.WriteStartElement("ShowAgain");
                // Boolean.ToString writes "True" or "False", which Boolean.Parse accepts on load.
                pXmlTextWriter.WriteString(item.ShowAgain.ToString());
                pXmlTextWriter.WriteEndElement();
                pXmlTextWriter.WriteStartElement("DialogResult");
                pXmlTextWriter.WriteString(((Int32)item.DialogResult).ToString());
                pXmlTextWriter.WriteEndElement();
                pXmlTextWriter.WriteEndElement();
            }
        }
        #endregion
    }
}
