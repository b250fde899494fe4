using System;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Framework.Views;
using Mirilix.PDF.Framework.User;
using Mac.Common.Application;

namespace Mac.Common.User
{
    /// <summary>
    /// Provides some basic features for flatten and unflatten to use.
    /// </summary>
    public abstract class AFlattenFeature : Feature
    {
        #region Constructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="pFeature">The name of the feature.</param>
        /// <param name="pResource">Default image to use.</param>
        public AFlattenFeature(string pFeature, string pResource, string pLabel)
            : base(pFeature, pResource, pLabel, null)
        {
            // Applying the feature calls the subclass's Apply.
            Handler = Apply;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Indicates what to do when this feature is applied.
        /// </summary>
        /// <param name="sender">The sender initiating the apply. Not used.</param>
        /// <param name="e">The event args for the event that occurred. Not used.</param>
        protected abstract void Apply(object sender, EventArgs e);

        /// <summary>
        /// Refreshes the document.
        /// </summary>
        /// <param name="pDC">The document context to flatten.</param>
        protected void Refresh(IDocumentContext pDC)
        {
            // The active annotation is cleared first, because flattening can remove the annotation
            // it refers to. The input mode is then reset before the display is redrawn.
            pDC.ActiveAnnotation = null;
            AApplicationMac.Core.InputManager.SetDefaultInteractionAndClearInputFlags();
            AApplicationMac.Core.RefreshDocumentDisplay();
            (pDC.DocumentCanvas as IDocumentCanvas).Refresh();
        }
        #endregion
    }
}
