/*
 * Mirrors the selected annotations of the active document in the mirror mode fixed at
 * construction. The feature is enabled only when the current annotation state allows editing.
 */
using System;
using Mirilix.Core.Application;
using Mirilix.Core.Framework.DocumentView;
using static Mirilix.Framework.Redline;
using static Mirilix.PDF.Annotations.AnnotationMarkup;
using Mac.Common.Application;

namespace Mac.Common
{
    public class FlipAnnotationFeature : User.Feature
    {
        private MirrorModeEnum _mirrorMode;

        #region Instancing Methods
        public FlipAnnotationFeature(string pKey, string pImage, string pDisplayString, MirrorModeEnum pMirrorMode) : base(pKey, pImage, pDisplayString, null)
        {
            _mirrorMode = pMirrorMode;
        }
        #endregion

        #region feature overrides
        protected override void FeatureHandler(object sender, EventArgs e)
        {
            AnnotationFlipperFactory f = new AnnotationFlipperFactory();
            // A new flipper is built on every run from the active document context and the shared
            // batch annotation manager.
            var flipper = f.CreateFlipper(AApplicationMac.Core.ActiveDocumentContext, Mirilix.Framework.Redline.Core.BatchAnnotationManager, _mirrorMode);
            flipper.Mirror();
        }

        public override bool Enabled
        {
            get
            {
                var state = AApplicationMac.Core.ActiveAnnotationsStateProvider;
                // Requires that commenting is allowed and nothing is locked. It also needs either
                // a group that is not count-only, or annotation properties with the
                // SupportsInteriorColor bit set; the mask comparison is true only when that bit is
                // present.
                return state.CanComment && !state.IsLocked && ((state.HasGroup && !state.IsCountOnly) || ((state.AnnProperties & Mirilix.PDF.Annotations.AnnotationProperties.SupportsInteriorColor) == Mirilix.PDF.Annotations.AnnotationProperties.SupportsInteriorColor));
            }
        }
        #endregion
    }
}
