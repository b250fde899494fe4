/*
 * Rotates the selected thumbnail pages, and always the active page, by -90 degrees. It reuses
 * RotatePageFeature.RotatePages, like the clockwise feature.
 */
using System;
using Mirilix.Apple.Resources;
using Mirilix.MacCommon.Properties;

namespace Mac.Common.User
{
    public class RotatePageCounterClockwise : RotatePageFeature
    {
        #region Constructor
        public RotatePageCounterClockwise()
            : base("Document.RotatePageCounterclockwise", ResourcesMac.RotateCounterClockwise, Resources.StrRotatePageCounterClockwise)
        {
        }
        #endregion

        #region Event Handlers
        protected override void FeatureHandler(object sender, EventArgs e)
        {
            // Only the sign differs from the clockwise feature.
            RotatePages(-90);
        }
        #endregion
    }
}
