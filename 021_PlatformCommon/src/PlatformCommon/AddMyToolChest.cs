#region Using Directives
using System.Collections.Generic;
using System.Linq;
using Mirilix.PDF;
using Mirilix.PDF.Sequences;
using PlatformCommon.ToolChest;
using Mirilix.Core.Graphics;
using Mirilix.Framework.View.Input;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Security;
using Mirilix.PDF.Util;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Framework.Views;
using Mirilix.PDF.Dependencies;
using Redline = Mirilix.Framework.Redline;
#endregion // Using Directives

namespace PlatformCommon
{
    /// <summary>
    /// Places a drawing from the tool chest ("MyToolChest"): the tool chest puts the item's markups
    /// in the temp annotations, and a click pastes a copy of them centered on the point clicked.
    /// </summary>
    public class AddMyToolChest : AInteractionBase
    {
        #region Constructors
        public AddMyToolChest(string pKey) : base(pKey)
        {
        }
        #endregion

        #region Properties
        public override ICursor Cursor
        {
            get { return this.GetCursor(CursorEnum.Crosshair); }
        }

        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            return pDocSecurityFlags != null ? pDocSecurityFlags.CanComment : false;
        }

        public override bool AllowAnnotationSelection { get { return false; } }
        #endregion

        #region Event Handlers
        public override void TouchesBegan(BBMouseEventArgs e, Annotation pAnnotation)
        {
            InputDown(e);
        }

        public override void MouseDownLeft(BBMouseEventArgs e, Annotation pAnnotation)
        {
            InputDown(e);
        }

        private void InputDown(BBMouseEventArgs e)
        {
            IDocumentCanvas dc = DocumentCanvas;
            IDocumentContextCore context = dc == null ? null : dc.DocumentContext;
            List<Annotation> oDrawing = Redline.Core.TempAnnotations;
            if (context == null || context.ActivePage == null || oDrawing == null || oDrawing.Count == 0)
                return;

            // The drawing is copied as one item, so its markups keep their places to each other.
            List<BBRectangleF> oRects = new List<BBRectangleF>();
            foreach (Annotation oAnnotation in oDrawing)
                oRects.Add(oAnnotation.Rect);
            BBRectangleF oBounds = GraphicUtil.FindBoundingBoxRectangles(oRects);

            BBCopyItem oCopy = new BBCopyItem(oDrawing[0].Page, oBounds);
            foreach (Annotation oAnnotation in oDrawing)
                oCopy.AddItem(oAnnotation, oBounds);

            // The tool is taken before the paste, which selects what it places (and so ends the tool).
            ToolChestItem oItem = AApplicationBase.Core.ToolChest.ActiveItem;
            List<Annotation> oPlaced;
            oCopy.PasteItem(context.ActivePage, context, dc.ScreenToPDF(e.Location), true, false, out oPlaced);

            // A tool with a sequence numbers what it places.
            if (oItem != null && oItem.SequenceEnabled && oPlaced != null)
                NumberFromSequence(oItem.Sequence, context.Document, oPlaced);

            if (!AApplicationBase.Core.InputManagerInterface.StickyInteractionMode)
                AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();
        }

        /// <summary>
        /// The first text box placed gets the sequence's next value in the document (its prefix, then start plus
        /// step times the values given so far, then its suffix) and carries the sequence; the document's sequence
        /// (the one of the tool's instance) is made from the tool's the first time it is used there, and anew after
        /// Reset Sequence gives the tool a new instance.
        /// </summary>
        private static void NumberFromSequence(ToolChestSequence pSequence, Document pDocument, List<Annotation> pPlaced)
        {
            AnnotationFreeText oText = pPlaced.OfType<AnnotationFreeText>().FirstOrDefault();
            if (oText == null)
                return;
            BSISequences oSequences = pDocument.DocCatalog.BSISequences;
            BSISequenceItem oNumbers;
            if ((oNumbers = oSequences.FindInstance(pSequence.InstanceID)) == null)
            {
                oNumbers = new SequenceBuilder
                {
                    SequenceID = pSequence.ID, InstanceID = pSequence.InstanceID, Style = pSequence.Style, Prefix = pSequence.Prefix,
                    Suffix = pSequence.Suffix, Start = pSequence.Start, Increment = pSequence.Increment, Current = pSequence.Start,
                    ResetMode = pSequence.ResetMode, Renumber = pSequence.Renumber
                };
                oSequences.Add(oNumbers);
            }
            oText.Contents = oNumbers.Next();
            oText.Sequence = oNumbers;
            oText.Rebuild();
            // The tool shows the value its next use gives.
            pSequence.Update(oNumbers);
        }
        #endregion // Event Handlers
    }
}
