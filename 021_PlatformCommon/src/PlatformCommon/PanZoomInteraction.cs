using System;
using Mirilix.PDF.Programmable;
using Mirilix.PDF.Searching;
using Mirilix.PDF.Interaction;
using Mirilix.PDF.Security;
using Mirilix.PDF;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Commands;
using Mirilix.PDF.Programmable.Annotations;
using Mirilix.PDF.Programmable.Events;
using Mirilix.Studio.Client.SDK;

namespace PlatformCommon
{
    /// <summary>
    /// The standard pan and zoom interaction which can be used whenever annotations are not being drawn.
    /// Utilizes most of the default properties of the base interaction.
    /// </summary>
    public class PanZoomInteraction : AInteractionBase
    {
        /// <summary>
        /// The standard constructor for an interaction implementation taking the key
        /// for the interaction.
        /// </summary>
        /// <param name="pKey">The key for the interaction.</param>
        public PanZoomInteraction(String pKey)
            : base(pKey)
        {
        }

        /// <summary>
        /// Implement the base class to turn on the scrolling setting
        /// </summary>
        public override void Init()
        {
            // DocumentCanvas can be null when Init runs. In that case scrolling is left as it is,
            // and nothing else here depends on the canvas.
            if (DocumentCanvas != null)
            {
                DocumentCanvas.EnableScrolling();
            }
        }

        /// <summary>
        /// Validate whether the interaction is allowed based on permissions
        /// </summary>
        /// <param name="pDocSecurityFlags"></param>
        /// <returns>true or false</returns>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            // Panning and zooming never change the document, so this interaction is allowed
            // whatever security flags the document carries.
            return true;
        }

        /// <summary>
        /// Whether or not clicking on a link is allowed.
        /// </summary>
        public override bool AllowHyperlinksInPDF => true;

        /// <summary>
        /// This interaction has auto pan disabled.
        /// </summary>
        public override AInteractionBase.AutoPanTypeEnu AutoPan => AInteractionBase.AutoPanTypeEnu.None;

        /// <summary>
        /// The standard interaction should handle double taps when selecting annotations, etc.
        /// </summary>
        public override bool ShouldHandleDoubleTapForAnnotation => true;
    }
}
