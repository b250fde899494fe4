/*
 * Toolbar feature that is enabled only when a document is open and commenting is allowed.
 * Construction passes every argument straight to FeatureInteraction.
 */
using System;
using Mirilix.PDF;
using Mirilix.PDF.Framework.User;

namespace Mac.Common
{
    /*** MarkupInteractionFeature ***
     * A generic feature that is merely responsible for setting an interaction when activated.
     * */
    public class MarkupInteractionFeature : FeatureInteraction
    {
        public MarkupInteractionFeature (string pKey, string pImagePath, string pDisplayString, EventHandler pHandler, string pInteractionKey, FeatureToolbarType pType = FeatureToolbarType.Toontext)
            : base(pKey, pImagePath, pDisplayString, pHandler, pInteractionKey, pType)
        {
        }

        #region Public Properties

        public override bool Enabled
        {
            get
            {
                // The && short-circuits, so ActiveAnnotationsStateProvider is read only when a
                // document context exists. With no document, the feature is disabled.
                return !(Application.AApplicationMac.Core.ActiveDocumentContext == null) && Application.AApplicationMac.Core.ActiveAnnotationsStateProvider.CanComment;
            }
        }
        #endregion
    }
}
