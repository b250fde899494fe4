/*
 * A feature whose Enabled state follows whether the active annotation state allows commenting; the
 * constructor passes every argument straight to the base feature.
 */
using System;
using Mac.Common.Application;
using Mirilix.PDF.Framework.User;

namespace Mac.Common
{
    public class CanCommentFeature : Mac.Common.User.Feature
    {
        public CanCommentFeature(string pKey, string pImagePath, string pDisplayString, EventHandler pAction, FeatureToolbarType pType = FeatureToolbarType.Disabled)
            : base(pKey, pImagePath, pDisplayString, pAction, pType)
        {
        }

        public override bool Enabled
        {
            get
            {
                return AApplicationMac.Core.ActiveAnnotationsStateProvider.CanComment;
            }
        }
    }
}
