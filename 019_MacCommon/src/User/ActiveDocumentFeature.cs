/*
 * A feature that is enabled only while an active document context exists; the constructor hands
 * all its arguments, including the action, to the base feature unchanged.
 */
using System;
using Mirilix.PDF.Framework.User;
using Mac.Common.Application;

namespace Mac.Common.User
{
    public class ActiveDocumentFeature : Feature
    {
        public ActiveDocumentFeature(string pKey, string pImagePath, string pDisplayString, EventHandler pAction, FeatureToolbarType pType = FeatureToolbarType.Disabled)
            : base(pKey, pImagePath, pDisplayString, pAction, pType)
        {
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
