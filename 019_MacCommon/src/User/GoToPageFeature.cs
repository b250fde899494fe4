/*
 * Opens a modal go-to-page dialog for the active document context. Enabled tests the active
 * document, while the handler returns when there is no active document context.
 */
using System;
using Mirilix.PDF.Framework.User;
using Mac.Common.Application;
using Mirilix.Apple.Resources;

namespace Mac.Common.User
{
    public class GoToPageFeature : Feature
    {
        public GoToPageFeature() :
            base("View.GoToPage", string.Empty, Resources.StrFeatureGoToPage, null, FeatureToolbarType.Disabled)
        {
        }

        protected override void FeatureHandler(object sender, EventArgs e)
        {
            if (AApplicationMac.Core.ActiveDocumentContext == null)
                return;

            var pGoToPageDialog = new GoToPageDialog(AApplicationMac.Core.ActiveDocumentContext);
            // RunModal blocks until the dialog ends.
            pGoToPageDialog.RunModal();
        }

        public override bool Enabled
        {
            get
            {
                return AApplicationMac.Core.ActiveDocument != null;
            }
        }
    }
}
