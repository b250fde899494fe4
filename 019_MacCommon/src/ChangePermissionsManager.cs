/*
 * Keeps the list of saved permission presets and persists it through the preference manager under
 * the security-policy key. The constructor registers the instance, so the stored element reaches
 * LoadUserSettings and SaveUserSettings writes each preset back as an item element. The list is
 * shared state: assigning it through the setter or loading it raises OnSavedModelsUpdated, with
 * the list as sender. The reserved "new custom" entry is kept at the front and is skipped on save,
 * so it is gone after a reload.
 */
using System;
using Mirilix.Apple.Resources;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Application;
using Redline = Mirilix.Framework.Redline;


namespace Mac.Common
{
    public class ChangePermissionsManager : IChangePermissionsManager, Mirilix.Framework.IUserSettings
    {
        #region Constant Declarations
        private const string KEY_SECURITY_POLICY = "SecurityPolicy";
        private const string KEY_SECURITY_POLICY_ITEM = "SecurityPolicyItem";
        #endregion

        #region Fields
        private List<IChangePermissionsModel> _savedModels = null;
        #endregion

        #region Events
        public event EventHandler OnSavedModelsUpdated;
        #endregion

        #region Constructors
        public ChangePermissionsManager ()
        {
            // The list must exist before registration, because LoadUserSettings starts by clearing
            // it.
            _savedModels = new List<IChangePermissionsModel>();
            Redline.Core.PreferenceManager.Register (KEY_SECURITY_POLICY, this, false);
        }
        #endregion

        #region Public Properties
        public List<IChangePermissionsModel> SavedModels
        {
            get { return _savedModels; }
            // Only assignment raises the event; Add, Insert or Clear on the list in place notify
            // nobody.
            set 
            { 
                _savedModels = value; 
                if(OnSavedModelsUpdated != null)
                {
                    OnSavedModelsUpdated (_savedModels, EventArgs.Empty);
                }
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// The incoming model is renamed to the reserved custom name first. If any entry already
        /// has that name, slot 0 is overwritten, so the custom entry is assumed to sit at the
        /// front. Otherwise the model is inserted at the front. For example, [A, B] becomes
        /// [Custom, A, B], and a second call gives [Custom', A, B].
        /// </summary>
        public void AddFirstModel(IChangePermissionsModel pModel)
        {
            pModel.Name = Resources.StrNewCustom;
            if(SavedModels.Exists(model => model.Name == Resources.StrNewCustom))
            {
                SavedModels [0] = pModel;
            }
            else
            {
                SavedModels.Insert (0, pModel);
            }
           
        }
        #endregion

        #region IUserSettings
        public void LoadUserSettings (XElement pXmlNode)
        {
            // The list is cleared even when the element is null, so a missing node leaves it empty
            // and the event below still fires.
            SavedModels.Clear ();

            XElement item = pXmlNode;
            if (item != null)
            {
                foreach (var i in item.Elements(KEY_SECURITY_POLICY_ITEM))
                {
                    IChangePermissionsModel m = new ChangePermissionsModel(i);
                    // Items whose parsed name is empty are dropped.
                    if (m != null && m.Name != string.Empty)
                    {
                        SavedModels.Add (m);
                    }
                }
            }
            if(OnSavedModelsUpdated != null)
            {
                OnSavedModelsUpdated (_savedModels, EventArgs.Empty);
            }
        }
        public void SaveUserSettings (XmlTextWriter pXmlTextWriter)
        {
            for(int i = 0; i < SavedModels.Count; i ++)
            {
                IChangePermissionsModel m = SavedModels [i];
                // Null entries and the reserved custom entry are not written, so the custom slot
                // never survives a save and reload.
                if(m != null && m.Name != Mirilix.Apple.Resources.Resources.StrNewCustom)
                { 
                    // Each preset is wrapped in its own item element, which LoadUserSettings reads
                    // back through Elements with the same key.
                    pXmlTextWriter.WriteStartElement (KEY_SECURITY_POLICY_ITEM);
                    m.SaveUserSettings (pXmlTextWriter);
                    pXmlTextWriter.WriteEndElement ();
                }
            }
        }
        #endregion
    }
}
