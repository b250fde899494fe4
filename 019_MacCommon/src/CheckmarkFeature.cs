/*
 * Enables the checkmark command only when commenting is allowed and a document context has an
 * active annotation that is not read-only. Unlike the markup capture features, it does not check
 * whether annotations are locked.
 */
using System;
using Mirilix.PDF.Framework.User;
using Mac.Common.User;
using Mirilix.Framework.Menu;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Framework;
using Mirilix.Core.Framework;
using Mac.Common.ToolStrip;
using Mac.Common.Application;

namespace Mac.Common
{
    /// <summary>
    /// The feature for checking off items in forms
    /// </summary>
    public class CheckmarkFeature : Feature
    {
        public CheckmarkFeature(string pKey, string pImagePath, string pDisplayString, EventHandler pAction, FeatureToolbarType pType = FeatureToolbarType.kFeatureToolbarType_None) :
            base(pKey, pImagePath, pDisplayString, pAction, pType)
        {
        }

        public override bool Enabled
        {
            get
            {
                var context = AApplicationMac.Core.ActiveDocumentContext;
                // The null-conditional turns a missing document context into a null annotation,
                // which disables the feature.
                var activeAnnot = context?.ActiveAnnotation;
                return AApplicationMac.Core.ActiveAnnotationsStateProvider.CanComment && activeAnnot != null && !activeAnnot.ReadOnly;
            }
        }
        
    }
}
