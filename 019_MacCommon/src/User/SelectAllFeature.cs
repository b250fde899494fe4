/*
 * Passes select-all to the application input manager. The feature is enabled while there is an
 * active document context.
 */
using System;
using PlatformCommon;
using Mirilix.PDF.Framework.User;
using Mirilix.PDF;
using Mac.Common.Application;
using Mirilix.Apple.Resources;

namespace Mac.Common.User
{
    public class SelectAllFeature : Feature
    {
        public SelectAllFeature() :
            base("SelectAll", string.Empty, Resources.StrFeatureSelectAll, null, FeatureToolbarType.Disabled)
        { 
        }

        protected override void FeatureHandler(object sender, EventArgs e)
        {
            AApplicationMac.Core.InputManager.SelectAll();
        }

        public override bool Enabled
        {
            get
            {
                return AApplicationMac.Core.ActiveDocumentContext != null;
            }
        }
    }
}
