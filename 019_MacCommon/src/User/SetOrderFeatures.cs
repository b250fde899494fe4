/*
 * Implements four markup stacking commands that move the selected annotations to the front, to the
 * back, one step forward or one step back. The abstract base handles the shared flow: it takes the
 * active document context and, if there are active annotations, opens a batch named by the
 * subclass and runs the subclass's OrderOperation. Afterwards it always closes the batch, rebuilds
 * the markup list and refreshes the canvas. Each subclass supplies only its feature id, icon,
 * label, transaction name and the matching call on the active page's annotation collection. The
 * commands are enabled only when commenting is allowed and the selection is unlocked markup whose
 * primary item is not a hyperlink.
 */
using Mirilix.Apple.Resources;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF.Annotations;
using System.Collections.Generic;
using MacPlat = Mac.Common.Application.AApplicationMac;

namespace Mac.Common.User
{
    public abstract class AOrderMarkupFeature : Feature
    { 
        public AOrderMarkupFeature(string pFeature, string pImage, string pDisplayString) : base(pFeature, pImage, pDisplayString) { }
        
        #region Feature Overrides

        protected override void FeatureHandler(object sender, System.EventArgs e)
        {
            // The context is read when the command runs, and a null context makes it do nothing.
            DoOrderOperation(MacPlat.Core.ActiveDocumentContext);
        }

        private void DoOrderOperation(Mirilix.Framework.Views.IDocumentContext pDocumentContext)
        {
            if (pDocumentContext == null) return;
            
            var document = pDocumentContext.Document;
            // This is always false, so every OrderOperation receives false for pInterGroup.
            var groupAnnotations = false;

            List<Annotation> annotList = null;

            annotList = pDocumentContext.ActiveAnnotations;

            // A null or empty selection skips the batch, the rebuild and the refresh altogether.
            if (annotList != null && annotList.Count > 0)
            {
                try
                {
                    // Begin and End bracket the reorder as one batch named by TransactionString;
                    // End sits in finally so the batch is closed even if OrderOperation throws.
                    Mirilix.Framework.Redline.Core.BatchAnnotationManager.Begin(document, TransactionString);
                    OrderOperation(annotList, groupAnnotations);

                }
                finally
                {
                    Mirilix.Framework.Redline.Core.BatchAnnotationManager.End(document);
                    // The markup list and the canvas are also refreshed in finally, so they show
                    // whatever order the annotations reached, even after a failure.
                    MacPlat.Core.MarkupList.RebuildMarkupList();
                    (pDocumentContext.DocumentCanvas as Mirilix.Framework.Views.IDocumentCanvas).Refresh();
                }
            }
        } 

        /// <summary>
        /// Subclasses reorder pAnnots and pass pInterGroup on unchanged to the page's annotation
        /// collection.
        /// </summary>
        protected abstract void OrderOperation(List<Annotation> pAnnots, bool pInterGroup);

        /// <summary>
        /// Supplies the name given to the batch transaction for this command.
        /// </summary>
        protected abstract string TransactionString
        {
            get;
        }

        public override bool Enabled
        {
            get
            {
                var provider = MacPlat.Core.ActiveAnnotationsStateProvider;
                // All four conditions must hold, and a hyperlink as the primary selection disables
                // the command even when the selection counts as markup.
                return provider.CanComment
                    && !(provider.Primary is Mirilix.PDF.Annotations.AnnotationHyperlink)
                    && provider.IsMarkup
                    && !provider.IsLocked;
            }
        }

        #endregion
    }
}

namespace Mac.Common
{
    /// <summary>
    /// Uses the shared batch flow and calls BringToFront on the page's annotation collection.
    /// </summary>
    public class BringToFrontFeature : User.AOrderMarkupFeature
    {
        public BringToFrontFeature ()
            : base ("Markup.BringToFront", ResourcesMac.BringToFront, Resources.StrBringToFront)
        {

        }

        protected override string TransactionString
        {
            get
            {
                return Resources.StrBringToFront;
            }
        }

        protected override void OrderOperation(System.Collections.Generic.List<Mirilix.PDF.Annotations.Annotation> pAnnots, bool pInterGroup)
        {
            // The context is fetched again because OrderOperation receives none, and the
            // annotations are reordered within the active page's collection.
            var pDocumentContext = MacPlat.Core.ActiveDocumentContext;

            if (pDocumentContext != null)
            {
                pDocumentContext.ActivePage.Annotations.BringToFront(pAnnots, pInterGroup);
            }
        }
    }
}

namespace Mac.Common.User
{
    /// <summary>
    /// Uses the shared batch flow and calls SendToBack on the active page's annotation collection.
    /// </summary>
    public class SendToBackFeature : AOrderMarkupFeature
    {
        public SendToBackFeature()
            : base("Markup.SendToBack", ResourcesMac.SendToBack, Resources.StrSendToBack)
        {

        }

        protected override string TransactionString
        {
            get
            {
                return Resources.StrSendToBack;
            }
        }

        protected override void OrderOperation(System.Collections.Generic.List<Mirilix.PDF.Annotations.Annotation> pAnnots, bool pInterGroup)
        {
            var pDocumentContext = MacPlat.Core.ActiveDocumentContext;

            if (pDocumentContext != null)
            {
                pDocumentContext.ActivePage.Annotations.SendToBack(pAnnots, pInterGroup);
            }
        }
    }


    /// <summary>
    /// Uses the shared batch flow and calls BringForward on the active page's annotation
    /// collection.
    /// </summary>
    public class BringForward : AOrderMarkupFeature
    {
        public BringForward()
            : base("Markup.BringForward", ResourcesMac.BringForward, Resources.StrBringForward)
        {

        }

        protected override string TransactionString
        {
            get
            {
                return Resources.StrBringForward;
            }
        }

        protected override void OrderOperation(System.Collections.Generic.List<Mirilix.PDF.Annotations.Annotation> pAnnots, bool pInterGroup)
        {
            var pDocumentContext = MacPlat.Core.ActiveDocumentContext;

            if (pDocumentContext != null)
            {
                pDocumentContext.ActivePage.Annotations.BringForward(pAnnots, pInterGroup);
            }
        }
    }



    /// <summary>
    /// Uses the shared batch flow and calls SendBackward on the active page's annotation
    /// collection.
    /// </summary>
    public class SendBackwardFeature : AOrderMarkupFeature
    {
        public SendBackwardFeature()
            : base("Markup.SendBackward", ResourcesMac.SendBackward, Resources.StrSendBackward)
        {

        }

        protected override string TransactionString
        {
            get
            {
                return Resources.StrSendBackward;
            }
        }

        protected override void OrderOperation(System.Collections.Generic.List<Mirilix.PDF.Annotations.Annotation> pAnnots, bool pInterGroup)
        {
            var pDocumentContext = MacPlat.Core.ActiveDocumentContext;

            if (pDocumentContext != null)
            {
                pDocumentContext.ActivePage.Annotations.SendBackward(pAnnots, pInterGroup);
            }
        }
    }
}
