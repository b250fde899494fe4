/*
 * Toolbar action that starts a scale check over every page of the active document. It is enabled
 * only when the active annotations state provides security flags that allow both editing and
 * saving remotely.
 */
using Mirilix.Core.Localization.Properties;
using Mirilix.PDF.Framework.User;
using Mirilix.PDF.Security;
using Mirilix.MacCommon.Properties;
using ValviDor.ViewModel.Core.Measurements;
using Mirilix.Types.Core.Enums;
using Mac.Common.Application;
using Mac.Common.User;
using PlatformCommon.Factory;
using System;

namespace Mac.Common
{
    public class PageSetScaleFeature : Feature
    {
        public PageSetScaleFeature() : base("Document.PageSetScale",
                                            new ThemedIcon(ResourcesMac.MeasureCalibrateDark, ResourcesMac.MeasureCalibrateLight,ResourcesMac.MeasureCalibrateMenu),
                                            Resources.StrSetScaleNoEllipses,
                                                              null,
                                                              FeatureToolbarType.Action,
                                                              FeatureGroups.General)
        {
        }

        protected override void FeatureHandler(object sender, EventArgs e)
        {
            // The check covers every page, and true is passed into the scale check.
            ScaleCheckerFactory.CreateAllPages().CheckScale(true);
        }

        public override bool Enabled
        {
            get
            {
                var canEditDoc = AApplicationMac.Core.ActiveAnnotationsStateProvider.DocSecurityFlags;
                // A missing flags object disables the feature; otherwise both permissions must be
                // granted.
                return canEditDoc != null && canEditDoc.CanEdit && canEditDoc.CanSaveRemote;
            }
        }
    }
}
