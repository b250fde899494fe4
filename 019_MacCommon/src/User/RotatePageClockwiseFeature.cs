/*
 * Rotates the selected thumbnail pages, and always the active page, by +90 degrees. The work is
 * done by the shared RotatePages method.
 */
using System;
using Mirilix.Apple.Resources;
using Mirilix.MacCommon.Properties;

namespace Mac.Common.User
{
    public class RotatePageClockwiseFeature : RotatePageFeature
    {
        #region Constructor
        public RotatePageClockwiseFeature()
            : base("Document.RotatePageClockwise", ResourcesMac.RotateClockwise, Resources.StrRotatePageClockwise)
        {
        }
        #endregion

        #region Event Handlers
        protected override void FeatureHandler(object sender, EventArgs e)
        {
            // The positive value is passed straight to Page.RotateBy for each chosen page.
            RotatePages(90);
        }
        #endregion
    }
}
