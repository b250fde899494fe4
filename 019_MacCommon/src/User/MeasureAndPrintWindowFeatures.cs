/*
 * Defines four standalone commands for measurement and printing, each a Feature subclass that
 * overrides its handler and, for most, an Enabled check. Enabled and the handler read the same
 * live state from AApplicationMac.Core: the active document context, its active annotation and the
 * input manager's pointer. Both polyline split commands build a PolylengthSplitter from the
 * context and Redline.BaseScaleX each time instead of keeping one. The viewport command is gated
 * by a feature flag and a "show again" setting before it asks for a name.
 */
using System;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.GUI;
using Mirilix.FeatureFlags.Core;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF.Framework.User;
using ValviDor.ViewModel.Core;
using ValviDor.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using Mac.Common.Application;
using Resources = Mirilix.Core.Localization.Properties.Resources;

namespace Mac.Common.User
{
    /// <summary>
    /// Starts the GetPrintWindow interaction under the "SelectPrintBox" key, with a themed
    /// crosshair icon and no toolbar placement.
    /// </summary>
    public class SelectPrintWindowFeature : FeatureInteraction
    {
        public SelectPrintWindowFeature() : base("SelectPrintBox", new ThemedIcon(ResourcesMac.Crosshair_Dark, ResourcesMac.Crosshair_Light, ResourcesMac.Crosshair_Menu), CoreLocBind.Strings.StrSelectPrintWindow, null, "GetPrintWindow", FeatureToolbarType.None, FeatureGroups.Controls)
        {
        }

        protected override void FeatureHandler(object sender, EventArgs e)
        {
            AApplicationMac.Core.InputManager.SetCurrentInteraction("GetPrintWindow");
        }

        /// <summary>
        /// Enabled only with an active document whose security flags exist and allow printing. The
        /// flags are read before the document check, from the annotation state provider.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                var docSecurity = AApplicationMac.Core.ActiveAnnotationsStateProvider.DocSecurityFlags;
                return AApplicationMac.Core.ActiveDocument != null && docSecurity != null && docSecurity.CanPrint;
            }
        }
    }

    /// <summary>
    /// Splits the polylength measurement under the pointer, either at a control point or at an
    /// arbitrary point on its path.
    /// </summary>
    public class SplitPolylengthFeature : Feature
    {
        public SplitPolylengthFeature() : base("Measure.SplitPoly", string.Empty, Resources.StrSplitPoly, handler: null, toolbarType: FeatureToolbarType.None, featureGroup: FeatureGroups.PDF)
        {
        }

        public override bool Enabled
        {
            get
            {
                var context = AApplicationMac.Core.ActiveDocumentContext;
                // Disabled unless the active annotation is an AnnotationMeasurePerimeter that is
                // neither locked nor read-only, in a document that allows comments.
                if (!(context?.ActiveAnnotation is Mirilix.PDF.Annotations.AnnotationMeasurePerimeter hoveredPolylength) ||
                    hoveredPolylength.Locked || hoveredPolylength.ReadOnly || !hoveredPolylength.Document.DocSecurityFlags.CanComment)
                    return false;

                // The pointer is converted from PDF to screen coordinates, because both the
                // control-point hit test and the screen-point split work in device space.
                var devicePoint = context.DocumentCanvas.PDFToScreen(AApplicationMac.Core.InputManager.CurrentPDFPoint);
                var splitter = new Mirilix.Core.Application.PolylengthSplitter(context, Mirilix.Framework.Redline.BaseScaleX);
                // A control point under the pointer takes priority. Only when there is none is the
                // split tested at the raw screen point.
                var hoveredControlPoint = AApplicationMac.Core.InputManager.CurrentInteraction.TryGetControlPoint(hoveredPolylength, devicePoint);
                if (hoveredControlPoint != null)
                {
                    return splitter.CanSplitAtControlPoint(hoveredPolylength, hoveredControlPoint);
                }
                return splitter.CanSplitAtScreenPoint(hoveredPolylength, devicePoint);
            }
        }

        /// <summary>
        /// Visible mirrors Enabled, so the command is hidden rather than greyed whenever it cannot
        /// apply.
        /// </summary>
        public override bool Visible => Enabled;

        /// <summary>
        /// Repeats only the type check; the lock, read-only and permission tests live in Enabled.
        /// It then takes the same control-point-first route.
        /// </summary>
        protected override void FeatureHandler(object sender, EventArgs e)
        {
            var context = AApplicationMac.Core.ActiveDocumentContext;
            if (!(context?.ActiveAnnotation is Mirilix.PDF.Annotations.AnnotationMeasurePerimeter hoveredPolylength))
                return;

            var splitter = new Mirilix.Core.Application.PolylengthSplitter(context, Mirilix.Framework.Redline.BaseScaleX);
            var devicePoint = context.DocumentCanvas.PDFToScreen(AApplicationMac.Core.InputManager.CurrentPDFPoint);
            if (AApplicationMac.Core.InputManager.CurrentInteraction.TryGetControlPoint(hoveredPolylength, devicePoint) is var hoveredControlPoint && hoveredControlPoint != null)
            {
                splitter.TrySplitAtControlPoint(hoveredPolylength, hoveredControlPoint);
            }
            else
            {
                splitter.TrySplitAtScreenPoint(hoveredPolylength, devicePoint);
            }
        }
    }

    /// <summary>
    /// Splits the hovered polylength measurement at all its split positions in one step, under the
    /// same preconditions as the single split.
    /// </summary>
    public class SplitPolylengthAllFeature : Feature
    {
        public SplitPolylengthAllFeature() : base("Measure.SplitPolyAll", string.Empty, Resources.StrSplitPolyAll, handler: null, toolbarType: FeatureToolbarType.None, featureGroup: FeatureGroups.PDF)
        {
        }

        public override bool Enabled
        {
            get
            {
                var context = AApplicationMac.Core.ActiveDocumentContext;
                if (!(context?.ActiveAnnotation is Mirilix.PDF.Annotations.AnnotationMeasurePerimeter hoveredPolylength) ||
                    hoveredPolylength.Locked || hoveredPolylength.ReadOnly || !hoveredPolylength.Document.DocSecurityFlags.CanComment)
                    return false;

                var splitter = new Mirilix.Core.Application.PolylengthSplitter(context, Mirilix.Framework.Redline.BaseScaleX);
                // Availability depends only on the splitter's CanSplitAll, since no pointer
                // position is needed.
                return splitter.CanSplitAll(hoveredPolylength);
            }
        }

        public override bool Visible => Enabled;

        protected override void FeatureHandler(object sender, EventArgs e)
        {
            var context = AApplicationMac.Core.ActiveDocumentContext;
            if (!(context?.ActiveAnnotation is Mirilix.PDF.Annotations.AnnotationMeasurePerimeter hoveredPolylength))
                return;

            var splitter = new Mirilix.Core.Application.PolylengthSplitter(context, Mirilix.Framework.Redline.BaseScaleX);
            splitter.SplitAll(hoveredPolylength);
        }
    }

    /// <summary>
    /// Starts adding a viewport: an optional explanation box, then a name prompt.
    /// </summary>
    public class AddViewportFeature : Feature
    {
        public AddViewportFeature() : base("Measure.AddViewport", string.Empty, Resources.StrAddViewport, handler: null, toolbarType: FeatureToolbarType.None, featureGroup: FeatureGroups.PDF)
        {
        }

        protected override void FeatureHandler(object sender, EventArgs e)
        {
            // When the ViewportsAndScales flag is off, the command does nothing.
            if (!FeatureFlagsCollection.Current[FeatureFlagDefinition.ViewportsAndScales])
                return;

            const string ShowAgainKey = "AddViewport";
            // The explanation box appears while the "AddViewport" setting still allows it. The
            // prompt is turned off only when the user presses OK with "do not show again" checked.
            // In every case it then moves on to AddViewport.
            if (PlatformCommon.AApplicationBase.Core.ShowAgainManager.ShowAgain(ShowAgainKey))
            {
                var messageBox = new MessageBoxViewModel(Resources.StrAddViewport, Resources.StrSelectRegionToDefineScale, AlertButtons.Ok, AlertIcons.None,
                    showDoNotShowAgain: true, imageSource: "Resources/Measurements/add_viewport<theme>.svg", defaultResult: BBDialogResult.Ok);
                messageBox.DialogService.ShowModal(messageBox, null);
                if (messageBox.Result == BBDialogResult.Ok && messageBox.IsDoNotShowAgainChecked)
                {
                    PlatformCommon.AApplicationBase.Core.ShowAgainManager.SetShowAgain(ShowAgainKey, false);
                }
                AddViewport();
            }
            else
            {
                AddViewport();
            }
        }

        /// <summary>
        /// Shows a modal input box pre-filled with the localized default viewport name.
        /// </summary>
        private void AddViewport()
        {
            var vm = new InputBoxViewModel(Resources.StrViewport, Resources.StrSelectNameForNewViewport, Resources.StrNameColon)
            {
                Value = Resources.StrViewport,
            };
            vm.DialogService.ShowModal(vm, null);
        }
    }

}
