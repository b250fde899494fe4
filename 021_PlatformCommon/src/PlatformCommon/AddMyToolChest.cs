#region Using Directives
using System.Collections.Generic;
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

            List<Annotation> oPlaced;
            oCopy.PasteItem(context.ActivePage, context, dc.ScreenToPDF(e.Location), true, false, out oPlaced);

            if (!AApplicationBase.Core.InputManagerInterface.StickyInterractionMode)
                AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();
        }
        #endregion // Event Handlers
    }
}
