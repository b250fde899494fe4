/*
 * Menu feature that delegates to StampUtil to restore the default stamp folder. It has no Enabled
 * override, so availability comes from the base Feature.
 */
using System;
using PlatformCommon.Stamp;
using Mirilix.Core.Framework.DocumentView;
using static Mirilix.Framework.Redline;
using Mirilix.Framework.Views;
using Mirilix.Apple.Resources;
using Mirilix.Framework.User;
using Mirilix.PDF.Framework.User;

namespace Mac.Common.User
{
    public class ResetDefaultStampFolderFeature : Feature
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ResetDefaultStampFolderFeature() : base("ResetDefaultStampFolder", string.Empty, Resources.StrResetDefaultStampFolder) { }

        /// <summary>
        /// Controls the feature functionality
        /// </summary>
        protected override void FeatureHandler(object sender, EventArgs e)
        {
            // No document or selection is consulted, so this runs the same with or without an open
            // document.
            StampUtil.ResetDefaultStampFolder();
        }
    }
}
