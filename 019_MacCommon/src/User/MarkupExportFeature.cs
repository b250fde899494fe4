/*
 * Starts a markup export through the application core. The feature is enabled only when commenting
 * is allowed and the active document is local.
 */
using System;
using Mirilix.MacCommon.Properties;
using Mac.Common.Application;
using Mirilix.Apple.Resources;
using Mirilix.PDF.Framework.User;

namespace Mac.Common.User
{
    public class MarkupExportFeature : Feature
    {
        public MarkupExportFeature() :
            base("Markup.Export", ResourcesMac.MarkupListExport, Resources.StrFeatureExport, null, FeatureToolbarType.Disabled)
        {
        }

        protected override void FeatureHandler(object sender, EventArgs e)
        {
            AApplicationMac.Core.ExportMarkups();
        }

        public override bool Enabled
        {
            get
            {
                // The comparison is false when there is no active document, because a null
                // IsRemote does not equal false.
                return AApplicationMac.Core.ActiveAnnotationsStateProvider.CanComment &&
                       AApplicationMac.Core.ActiveDocument?.IsRemote == false;
            }
        }
    }
}
