/*
 * A feature with no action of its own that is enabled when there is an active document context and
 * the security flags allow extraction. CanCreateSummary simply returns the result of the
 * registration check.
 */
using Mirilix.PDF.Framework.User;
using Mirilix.Framework.Views;
using Platform.Common;
using PlatformCommon;
using Mac.Common.Application;

namespace Mac.Common.User
{
    public class SummaryFeature : Feature
    {
        public SummaryFeature(string pKey, string pImagePath, string pDisplayString) :
            base(pKey, pImagePath, pDisplayString, null, FeatureToolbarType.Disabled)
        {
        }

        public override bool Enabled
        {
            get
            {
                return AApplicationBase.Core.ActiveDocumentContext != null && AApplicationBase.Core.ActiveAnnotationsStateProvider.DocSecurityFlags.CanExtract;
            }
        }

        public bool CanCreateSummary()
        {
            // The result of ShowRegistration decides whether a summary may be created.
            return AApplicationMac.Core.ShowRegistration();
        }
    }
}
