using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.PDF.Annotations;
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using AppKit;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Informational;

namespace PlatformCommon
{
    public class StudioFollowInteraction : AInteractionBase
    {
        public StudioFollowInteraction(string pKey)
            : base(pKey)
        {

        }

        public override bool ValidateSecurity(Mirilix.PDF.Security.DocSecurityFlags pDocSecurityFlags)
        {
            // Following is allowed whatever the document's security flags are.
            return true;
        }

        /// <summary>
        /// Gets or sets the view model.
        /// </summary>
        /// <value>The view model.</value>
        public StudioSessionViewModel ViewModel { get; set; }

        #region implemented abstract members of AInteractionBase

        public override void Init()
        {
            base.Init();
        }

        public override void Reset()
        {
            base.Reset();
            // ViewModel is dereferenced without a null check, so it must be assigned before Reset
            // runs.
            ViewModel.StopFollowing();
        }

        /// <summary>
        /// Occurs when user clicks with the left mouse button
        /// </summary>
        public override void MouseDownLeft(BBMouseEventArgs e, Annotation pAnnotation)
        {
            // Switch to the default tool first so CurrentInteraction below refers to it, then
            // replay the same click there so the click that ends following is not lost.
            AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();
            AApplicationBase.Core.InputManagerInterface.CurrentInteraction.MouseDownLeft(e, pAnnotation);
        }


        /// <summary>
        /// Occurs when user clicks with the middle mouse button
        /// </summary>
        public override void MouseDownMiddle(BBMouseEventArgs e, Annotation pAnnotation)
        {
            AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();
            AApplicationBase.Core.InputManagerInterface.CurrentInteraction.MouseDownMiddle(e, pAnnotation);
        }

        /// <summary>
        /// Occurs when user scrolls the mouse wheel
        /// </summary>
        public override bool MouseWheel(BBPointF pPoint, float pDelta, bool pHasPreciseScrollingDelta)
        {
            AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();

            // The scroll goes to the default tool, and its result is reported as this
            // interaction's own.
            return AApplicationBase.Core.InputManagerInterface.CurrentInteraction.MouseWheel(pPoint, pDelta, pHasPreciseScrollingDelta);
        }
        #endregion
    }
}
