/*
 * Connects the general properties panel to the current annotation selection. Author, Subject,
 * Comments and Lock pass straight through to the annotation property provider. Load copies them
 * into a GeneralPropertiesModel together with the active annotation's modification date.
 * IsDisabled decides, by property name, whether an editor is greyed out. It does this from the
 * document's comment permission and the lock and read-only state of every selected annotation.
 * Load takes a snapshot, so the model changes only when Load runs again.
 */
#region Using Directives
using Mirilix.Tabs.Properties;
using Mirilix.Core.Application.Annotations;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using static Mirilix.Framework.Redline;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.Tabs;
using Mirilix.View.Panels;
using System.Reflection;
using Mirilix.Framework;
using VeldaTix;
using Mirilix.PDF.PDFTypes;
#endregion // Using Directives

namespace Platform.Common.Dock.Properties
{
    public class GeneralPropertiesViewModel : PanelViewModel, IGeneralPropertiesViewModel
    {
        #region Fields
        private IAnnotationPropertyProvider m_oPropertyProvider;
        #endregion // Fields

        #region Constructors
        /// <summary>
        /// The model is created once here. Load fills it in place and never replaces it.
        /// </summary>
        public GeneralPropertiesViewModel(IAnnotationPropertyProvider pPropertyProvider)
        {
            m_oPropertyProvider = pPropertyProvider;
            Model = new GeneralPropertiesModel();
        }
        #endregion // Constructors

        #region Methods
        /// <summary>
        /// Uses an "as" cast, so this is null if Model is later set to an object that does not
        /// implement IGeneralPropertiesModel.
        /// </summary>
        internal IGeneralPropertiesModel ThisModel
        {
            get { return Model as IGeneralPropertiesModel; }
        }

        public override void Load()
        {
            Annotation annot = ActiveAnnotation; 
            AnnotationMarkup markup = annot as AnnotationMarkup;
            AnnotationHyperlink hyper = annot as AnnotationHyperlink;
            // Only markup or hyperlink annotations load. When nothing is active both casts are
            // null, and the model keeps whatever it held before.
            if (markup != null || hyper != null)
            {            
                // The values come from this class's pass-through properties, that is, from the
                // property provider, not from the annotation object.
                ThisModel.Author = Author;
                ThisModel.Subject = Subject;
                ThisModel.Comments = Comments;
                ThisModel.Lock = Lock;

                Annotation anno = annot;
                ThisModel.Modified = anno.ModDate;
            }
        }

        public override bool IsDisabled(PropertyInfo pInfo)
        {
            var context = m_oPropertyProvider.ActiveDocumentContext;
            AnnotationMarkup markup = ActiveAnnotation as AnnotationMarkup;
            AnnotationHyperlink hyper = ActiveAnnotation as AnnotationHyperlink;
            Annotation anno = ActiveAnnotation;

            // A primary annotation that is neither markup nor hyperlink counts as locked. When the
            // left side is false the annotation is non-null, so reading Locked is reached only
            // then.
            bool bLocked = (markup == null && hyper == null) || anno.Locked;
            bool canEditContents = (markup != null && markup.CanEditContents && !markup.ReadOnly);
            // A hyperlink primary never passes this test, because canEditProps requires a
            // non-read-only markup and the document's CanComment flag.
            bool canEditProps = (context != null && context.Document.DocSecurityFlags.CanComment && markup != null && !markup.ReadOnly);
            // Folds in the whole selection. One locked or non-markup/non-hyperlink annotation
            // locks every field. canEditContents stays true only if every selected annotation is
            // markup with CanEditContents. Example: two notes where the second is locked gives
            // bLocked true, so Author and Subject are disabled.
            foreach (Annotation annot in ActiveAnnotations)
            {
                AnnotationMarkup annotMarkup = annot as AnnotationMarkup;
                AnnotationHyperlink annotHyper = annot as AnnotationHyperlink;

                bLocked |= (annotMarkup == null && annotHyper == null) || annot.Locked;
                canEditContents &= (annotMarkup != null && annotMarkup.CanEditContents);
            }

            // Property names not listed in the switch default to disabled.
            bool bRet = true;
            switch (pInfo.Name)
            {
                case "Author":
                case "Subject":
                    bRet = (!canEditProps || bLocked);
                    break;
                case "Comments":
                    {
                        // Comments are always disabled when the primary markup belongs to a
                        // document that reports IsTemp, whatever the permissions.
                        if (markup != null && markup.Document.IsTemp)
                        {
                            bRet = true;
                        }
                        else
                        {
                            bRet = (!canEditProps || bLocked || !canEditContents);
                        }
                    }
                    break;
                case "Lock":
                    // The lock state does not disable Lock itself. A hyperlink primary keeps Lock
                    // enabled even without comment permission.
                    bRet = (!canEditProps && hyper == null);
                    break;
            }

            return bRet;
        }
        #endregion // Methods

        #region Properties
        /// <summary>
        /// These properties raise no notifications. Reads and writes go to the provider
        /// immediately.
        /// </summary>
        public string Author
        {
            get { return m_oPropertyProvider.Author; }
            set { m_oPropertyProvider.Author = value;  }
        }

        public string Subject
        {
            get { return m_oPropertyProvider.Subject; }
            set { m_oPropertyProvider.Subject = value;  }
        }

        public string Comments
        {
            get { return m_oPropertyProvider.Comments; }
            set { m_oPropertyProvider.Comments = value; }
        }

        public bool Lock
        {
            get { return m_oPropertyProvider.Lock; }
            set { m_oPropertyProvider.Lock = value; }
        }
        #endregion // Properties
    }
}
