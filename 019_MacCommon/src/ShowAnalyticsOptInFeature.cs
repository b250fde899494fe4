using System;
using Mirilix.PDF.Framework;
using Mirilix.PDF.Framework.User;
using Mirilix.Apple.PDF;
using Mirilix.Apple.Resources;
using Mirilix.Apple.Utilities;
using Mirilix.Core.Localization;
using Mac.Common.Application;

namespace Mac.Common
{
    /// <summary>
    /// Feature for opting in to sending usage data.
    /// </summary>
    public class ShowAnalyticsOptInFeature : User.Feature
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShowAnalyticsOptInFeature"/> class.
        /// </summary>
        public ShowAnalyticsOptInFeature()
            : base("ShowAnalyticsOptIn", String.Empty, Resources.StrViewRevuMacEULA)
        {
        }

        /// <summary>
        /// Gets the enabled state; always enabled.
        /// </summary>
        public override Boolean Enabled
        {
            // The feature stays enabled regardless of the current opt-in state, so the prompt can
            // be shown again.
            get { return true; }
        }

        protected override void FeatureHandler(Object sender, EventArgs e)
        {
            // Only the Yes choice sets the preference; answering No leaves AnalyticsOptIn
            // unchanged.
            AApplicationMac.Core.PresentAlertViewYesNo(Resources.StrRevu, Mirilix.Core.Localization.Properties.Resources.StrHelpMirilixImproveByAutomaticallySendingUsageDataQuestionMark, () =>
            {
                ApplePreferences.Keg.AnalyticsOptIn = true;
            });
        }
    }
}
