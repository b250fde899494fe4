#region Using Directives
using System.Collections.Generic;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.Views;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Security;
using PlatformCommon.ToolChest;
#endregion // Using Directives

namespace PlatformCommon
{
    /// <summary>
    /// Places the active tool chest item (a drawing item holding one or more markups): a click
    /// pastes its markups onto the active page, centred on the clicked point, and selects them.
    /// </summary>
    public class AddMyToolChest : AInteractionBase
    {
        #region Constructors
        public AddMyToolChest(string pKey) : base(pKey)
        {
        }
        #endregion

        #region Properties
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            return pDocSecurityFlags != null ? pDocSecurityFlags.CanComment : false;
        }

        public override bool IsMarkup { get { return true; } }

        // Overrides of base properties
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
            IDocumentContextCore context = dc.DocumentContext;
            ToolChestItem item = AApplicationBase.Core.ToolChest.ActiveItem;
            // Nothing to place without a document or a tool chest item.
            if (context == null || context.ActivePage == null || item == null || item.CopyItem == null)
                return;

            List<Annotation> newAnnotations;
            item.CopyItem.PasteItem(context.ActivePage, context, dc.ScreenToPDF(e.Location), true, false, out newAnnotations, true);
        }
        #endregion // Event Handlers
    }
}
