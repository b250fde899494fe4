/*
 * Panel view model that moves the file properties model to and from the active document's info
 * entries. Load copies the document's info into the model whenever a model is assigned. Update
 * writes back only the entries that changed. Both methods discover the fields by reflecting over
 * the model's public properties, so each property name must match a document info key. When no
 * document is active, both do nothing and every field reports as disabled.
 */
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application.Annotations;
using Mirilix.PDF;
using System.Reflection;
using Mirilix.Tabs.Properties;
using Mirilix.View.Panels;

namespace Platform.Common.Dock.Properties
{
    public class FilePropertiesViewModel : PanelViewModel, IFilePropertiesViewModel
    {
        private IFilePropertiesModel m_oModel;
        private IAnnotationPropertyProvider m_oPropertyProvider;

        public FilePropertiesViewModel(IAnnotationPropertyProvider pProvider)
        {
            m_oPropertyProvider = pProvider;
            Model = new FilePropertiesModel();
        }

        public override IModel Model
        {
            get
            {
                return m_oModel;
            }
            set
            {
                // A model that does not implement IFilePropertiesModel is stored as null.
                // Assigning a model always reloads it from the active document.
                m_oModel = value as IFilePropertiesModel;
                Load();
            }
        }

        /// <summary>
        /// Compares each model property with the document's stored value and writes only real
        /// changes. Each changed entry gets its own transaction. A null on one side and an empty
        /// string on the other count as equal, so they cause no write. For example, Title ""
        /// against a missing Title entry is skipped, but "A" against "B" is written.
        /// </summary>
        public override void Update()
        {
            if (m_oPropertyProvider.ActiveDocumentContext != null)
            {
                var oDocument = m_oPropertyProvider.ActiveDocumentContext.Document;
                var oType = FilePropertiesModel.GetType();

                foreach (var oInfo in oType.GetProperties())
                {
                    // A property that is not a string reads as null here.
                    var strRetVal = oInfo.GetValue(FilePropertiesModel) as string;
                    var strOldValue = oDocument.DocumentInfo.GetInfo(oInfo.Name);

                    var bBothNull = string.IsNullOrEmpty(strOldValue) && string.IsNullOrEmpty(strRetVal);

                    if (strOldValue != strRetVal && !bBothNull)
                    {
                        oDocument.TransactionStart(Resources.StrUpdateDocumentProperties,
                                                   DocTransRebuildEnum.Full,
                                                   null);
                        oDocument.DocumentInfo.SetInfo(oInfo.Name, strRetVal);
                        oDocument.TransactionEnd();
                    }
                }
            }
        }

        internal IFilePropertiesModel FilePropertiesModel
        {
            get
            {
                return m_oModel;
            }
        }

        public override void Load()
        {
            if (m_oPropertyProvider.ActiveDocumentContext != null)
            {
                var oDocument = m_oPropertyProvider.ActiveDocumentContext.Document;
                // Keys missing from the built-in info dictionary are set to empty strings, so no
                // value from an earlier document stays in the model.
                var oInfo = oDocument.DocumentInfo.GetBuiltAllInInfo();
                var oType = FilePropertiesModel.GetType();

                foreach (var oPropertyInfo in oType.GetProperties())
                {
                    if (oInfo.ContainsKey(oPropertyInfo.Name))
                    {
                        oPropertyInfo.SetValue(FilePropertiesModel, oInfo[oPropertyInfo.Name]);
                    }
                    else
                    {
                        oPropertyInfo.SetValue(FilePropertiesModel, string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// The property argument is not consulted. Every field is disabled when no document is
        /// active, and otherwise whenever the document's security flags forbid editing.
        /// </summary>
        public override bool IsDisabled(PropertyInfo pInfo)
        {
            if (m_oPropertyProvider.ActiveDocumentContext != null)
            {
                var oDocument = m_oPropertyProvider.ActiveDocumentContext.Document;

                return !oDocument.DocSecurityFlags.CanEdit;
            }

            return true;
        }
    }
}
