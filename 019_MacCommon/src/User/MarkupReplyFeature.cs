/*
 * Forwards a reply request to the dock's markup list tab. It does nothing when that tab is missing
 * or is not a MarkupListTab. The feature is enabled only for a markup selection where commenting
 * is allowed.
 */
using System;
using System.Runtime.CompilerServices;
using Mirilix.MacCommon.Properties;
using Mirilix.Apple.Resources;
using static Mirilix.Framework.Redline;
using Mirilix.PDF.Framework.User;
using Mac.Common.Application;

namespace Mac.Common.User
{
    public class MarkupReplyFeature : Feature
    {
        public MarkupReplyFeature() :
            base("Markup.Reply", ResourcesMac.MarkupListReply, Resources.StrReplyFeature, null, FeatureToolbarType.Disabled)
        {
        }

        protected override void FeatureHandler(object sender, EventArgs e)
        {
            if (Core.DockTabs["MarkupList"] is MarkupListTab pMarkupListTab)
            {
                pMarkupListTab.MarkupListReplyTo(sender, e);
            }
        }

        public override bool Enabled
        {
            get
            {
                var oAnnotationState = AApplicationMac.Core.ActiveAnnotationsStateProvider;
                if (oAnnotationState.IsMarkup)
                {
                    // With a single annotation, the primary one must not be filtered out; with
                    // several annotations, filtering is not checked.
                    return oAnnotationState.CanComment && 
                        (!oAnnotationState.IsSingleAnnot || !oAnnotationState.Primary.Filtered);
                }
                    return false;
            }
        }
    }
}
