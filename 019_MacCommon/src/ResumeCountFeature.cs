/*
 * Resumes counting on an existing count measurement. The first selected annotation is used, or its
 * group parent if it is a grouped child. It is given to the MeasureCount tool as the count to
 * resume. The selection and current input annotation are then cleared, and the Measurements tab
 * refreshes its depth. The command is shown for count-only selections and is enabled when
 * commenting is also allowed.
 */
using System;
using Mirilix.Apple.Resources;
using Mirilix.Framework.Views;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Framework.User;
using Mac.Common.Application;
using Mac.Common.User;
using PlatformCommon;

namespace Mac.Common
{
    public class ResumeCountFeature : Feature
    {
        public ResumeCountFeature() : base("ResumeCount", null, Resources.StrResumeCount, null)
        {
            Handler = Resume;
        }

        void Resume(object sender, EventArgs e)
        {
            IDocumentContext context = AApplicationBase.Core.ActiveDocumentContext;
            if (context == null)
            {
                return;
            }

            var allSelected = context.ActiveAnnotations;

            if (allSelected.Count == 0)
                return;

            // Only the first selected annotation is used; a grouped child is replaced by its
            // parent so the whole group is resumed.
            AnnotationMeasureCount measureCount = allSelected[0] as AnnotationMeasureCount;
            if (measureCount.IsGroupedChild)
            {
                measureCount = measureCount.GroupParent as AnnotationMeasureCount;
            }

            // A parent that is missing or not a count measurement stops here, before the tool
            // changes.
            if (measureCount == null)
                return;

            // The interaction is switched first so CurrentInteraction returns the count tool that
            // receives ResumeCount.
            AApplicationBase.Core.InputManagerInterface.SetCurrentInteraction("MeasureCount");
            MeasureCount tool = AApplicationBase.Core.InputManagerInterface.CurrentInteraction as MeasureCount;
            tool.ResumeCount = measureCount;

            // The selection and current input annotation are cleared after the tool holds the
            // count to resume.
            context.ActiveAnnotation = null;
            AApplicationBase.Core.InputManagerInterface.CurrentInputAnnotation = null;

            MeasurementsTab tab = Mirilix.Framework.Redline.Core.DockTabs["Measurements"] as MeasurementsTab;
            // The Measurements tab is looked up by key and refreshed.
            tab.Presenter.RefreshDepth();
        }

        public override bool Enabled
        {
            get { return AApplicationMac.Core.ActiveAnnotationsStateProvider.CanComment && AApplicationMac.Core.ActiveAnnotationsStateProvider.IsCountOnly; }
            set { base.Enabled = value; }
        }

        public override bool Visible
        {
            get { return AApplicationMac.Core.ActiveAnnotationsStateProvider.IsCountOnly; }
            set { base.Visible = value; }
        }
    }
}
