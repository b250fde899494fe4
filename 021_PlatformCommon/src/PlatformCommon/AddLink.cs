/*
 * Hyperlink tool built on AddField. A click on an existing hyperlink annotation selects it, and a
 * double click opens the platform action dialog to change the link's action. A finished drag
 * either turns the text selection into a hyperlink through the platform policy or, if the drag is
 * large enough, asks for an action and adds a rectangle hyperlink. Each dialog result is wrapped
 * in a batch on the annotation manager, which is ended when an action was chosen and cancelled
 * otherwise. While the tool is active the static hyperlink outline flag is on, and the annotations
 * active on entry are re-selected after an interaction switch.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.Framework;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.PDF.Actions;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Security;
using Mirilix.Core.Framework.DocumentView;

namespace PlatformCommon
{
    public class AddLink : AddField, IAddAnnotation
    {
        #region Private Data

        // Platform-specific functionality that must vary across platforms
        private IAddLinkPolicy m_oPolicy;

        private List<Annotation> m_oActiveAnnotations;

        #endregion

        public AddLink(String pKey) :
            base(pKey)
        {
        }

        /// <summary>
        /// Created on first use from the input manager, then cached for the lifetime of the tool.
        /// </summary>
        private IAddLinkPolicy PlatformPolicy
        {
            get
            {
                if (m_oPolicy == null)
                {
                    m_oPolicy = AApplicationBase.Core.InputManagerInterface.CreateAddLinkPolicy();
                }
                return m_oPolicy;
            }
        }

        /// <summary>
        /// Returns false when the flags or their document are null. Otherwise it requires comment
        /// permission and a document that is not remote.
        /// </summary>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            if (pDocSecurityFlags == null)
            {
                return false;
            }

            Document pdf = pDocSecurityFlags.Document;
            if (pdf == null)
            {
                return false;
            }

            return pDocSecurityFlags.CanComment && !pdf.IsRemote;
        }
        protected override string EditMode
        {
            get
            {
                return "EditLink";
            }
        }

        /// <summary>
        /// Hyperlinks that carry quad points stay selected in this tool instead of switching to
        /// EditLink on a single click.
        /// </summary>
        protected override bool AllowEditMode(Annotation pAnn)
        {
            return pAnn is AnnotationHyperlink && ((AnnotationHyperlink)pAnn).QuadPoints.Count == 0;
        }

        protected override bool AllowMultiSelect
        {
            get { return true; }
        }

        protected override bool AllowTextSelect
        {
            get { return true; }
        }

        public override bool SelectMarkupAfterPaste { get { return false; } }

        /// <summary>
        /// Snapshots the active annotations into a new list so AfterInteractionSwitch can re-select
        /// them. The list exists only after this method has run.
        /// </summary>
        protected override void EnterMode()
        {
            AnnotationHyperlink.SHOW_OUTLINE_MODE = true;
            m_oActiveAnnotations = new List<Annotation>(AApplicationBase.Core.ActiveDocumentContext.ActiveAnnotations);
        }

        protected override void ExitMode()
        {
            AnnotationHyperlink.SHOW_OUTLINE_MODE = false;
        }

        protected override bool ValidateFieldType(Annotation pAnnotation)
        {
            return pAnnotation is AnnotationHyperlink;
        }

        /// <summary>
        /// Locked or read-only links are selected but not edited. The callback opens a batch. When
        /// the dialog yields null, the return inside try still reaches finally, which cancels the
        /// batch and skips the interaction check and refresh. A non-null action is stored on the
        /// link, the link is rebuilt and the batch is ended.
        /// </summary>
        internal override void ProcessFieldDoubleClick(BBMouseEventArgs e, IDocumentContextCore pPDFTabInfo, Annotation pAnnotation)
        {
            base.ProcessFieldDoubleClick(e, pPDFTabInfo, pAnnotation);
            AnnotationHyperlink annLink = pAnnotation as AnnotationHyperlink;
            if (annLink != null)
            {
                if (annLink.Locked || annLink.ReadOnly)
                {
                    return;
                }
                AAction pCurrentAction = annLink.ActionClick; 
                PlatformPolicy.LaunchActionDialog(annLink.Document, delegate(AAction pAction) {  
                    try
                    {
                        Redline.Core.BatchAnnotationManager.Begin(annLink.Document, Mirilix.Apple.Resources.Resources.StrEditHyperlinkAction);
                        if (pAction == null)
                        {
                            return;
                        }
                        annLink.Edit();
                        annLink.ActionClick = pAction;
                        annLink.Rebuild();
                    }
                    finally
                    {
                        if (pAction != null)
                        {
                            Redline.Core.BatchAnnotationManager.End(annLink.Document);
                        }
                        else
                        {
                            Redline.Core.BatchAnnotationManager.Cancel(annLink.Document);
                        }
                    }
                    // Puts AddLink back as the current interaction if something changed it in the
                    // meantime.
                    if (AApplicationBase.Core.InputManagerInterface.CurrentInteraction.Key != "AddLink")
                    {
                        AApplicationBase.Core.InputManagerInterface.SetCurrentInteraction("AddLink");
                    }
                    DocumentCanvas.Refresh();
                }, pCurrentAction);
            }
        }

        #region Keyboard Handlers

        /// <summary>
        /// Delegates deletion to the clipboard manager and reports an empty invalid rectangle with
        /// false.
        /// </summary>
        protected override bool DeleteKey(out BBRectangleF pInvalidRectPDF)
        {
            AApplicationBase.Core.ClipboardManager.DeleteItem();
            pInvalidRectPDF = BBRectangleF.Empty;
            return false;
        }
        #endregion
        protected override bool ShouldTriggerMouseUpAction { get { return true; } }

        protected void TextSelection()
        {
            DocumentCanvas.Refresh();
            PlatformPolicy.GetHyperlinkFromSelectedText();
        }

        /// <summary>
        /// Text selection takes priority: with text selected, the policy builds the link from that
        /// text. Otherwise only a drag whose points are far enough apart creates a link, and a
        /// short click creates nothing.
        /// </summary>
        protected override void CompleteCreation(Annotation pAnn)
        {
            if (AApplicationBase.Core.TextManager.IsTextSelected())
            {
                TextSelection();
            }
            else if (PointsFarEnoughApart())
            {
                GenericSelection();
            }
        }

        /// <summary>
        /// The page, the rectangle and the temp annotation's data are read into locals before the
        /// dialog, so the callback uses the values from when the drag ended. A new link copies the
        /// temp hyperlink's data when there is any; otherwise it gets a zero border width. It then
        /// takes the drag rectangle and the chosen action.
        /// </summary>
        protected void GenericSelection()
        {
            IDocumentCanvas dc = DocumentCanvas;
            IDocumentContextCore dcc = dc.DocumentContext;
            if (dcc == null)
            {
                return;
            }
            Page activePage = dcc.ActivePage;
            BBRectangleF linkRect = GetBoundingRectangle();
            String tempData = null;
            if (Redline.Core.TempAnnotation is AnnotationHyperlink)
            {
                tempData = Redline.Core.TempAnnotation.GetData(false);
            }
            PlatformPolicy.LaunchActionDialog(dcc.Document, delegate(AAction pAction)
            {               
                Redline.Core.BatchAnnotationManager.Begin(dcc.Document, string.Format(Mirilix.Apple.Resources.Resources.StrAddX, Mirilix.Apple.Resources.Resources.StrHyperlink));
                try
                {
                    if (pAction == null)
                    {
                        return;
                    }
                    AnnotationHyperlink pLink = activePage.Annotations.Add(AnnotationTypeEnu.HYPERLINK) as AnnotationHyperlink;
                    if (!String.IsNullOrEmpty(tempData))
                    {
                        pLink.SetData(tempData, false, false);
                    }
                    else
                    {
                        pLink.BorderWidth = 0;
                    }
                    pLink.RectangleF = linkRect;
                    pLink.ActionClick = pAction;
                    pLink.Rebuild();
                }
                finally
                {
                    if (pAction != null)
                    {
                        Redline.Core.BatchAnnotationManager.End(dcc.Document);
                    }
                    else
                    {
                        Redline.Core.BatchAnnotationManager.Cancel(dcc.Document);
                    }
                }
                AApplicationBase.Core.InputManagerInterface.SetCurrentInteractionChecked("AddLink");
                DocumentCanvas.Refresh();
            });
        }

        /// <summary>
        /// Creates a borderless hyperlink on the temp page only when the temp annotation is not
        /// already a hyperlink. Repeated calls therefore keep a single temp link, whose data
        /// GenericSelection later copies.
        /// </summary>
        public void BuildTempAnnotation()
        {
            if (!(Redline.Core.TempAnnotation is AnnotationHyperlink))
            {
                AnnotationHyperlink pLink = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.HYPERLINK) as AnnotationHyperlink;
                pLink.BorderWidth = 0;
                Redline.Core.TempAnnotation = pLink;
                pLink.Rebuild();
            }
        }

        /// <summary>
        /// True when there is no document context or no active annotation.
        /// </summary>
        public bool ShowTempAnnotationInProperties
        {
            get
            {
                IDocumentContextCore dcc = DocumentCanvas.DocumentContext;
                if (dcc != null && dcc.ActiveAnnotations != null && dcc.ActiveAnnotations.Count > 0)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Re-selects each annotation from the EnterMode snapshot through multi-select, so a
        /// selection made before entering the tool survives the switch.
        /// </summary>
        public override void AfterInteractionSwitch()
        {
            foreach (Annotation pAnn in m_oActiveAnnotations)
            {
                AApplicationBase.Core.ActiveDocumentContext.ProcessMultiSelectAnnotation(pAnn);
            }
        }
    }
}
