/*
 * Builds the measurements dock tab: a 32-point tool strip of measuring tools above a scrolling
 * outline view. The outline's rows are four titled sections (scale, measurements, viewports,
 * options), each followed by its own content view. The tab implements IMeasurementsView mostly by
 * mapping properties straight onto controls inside those section views, and a presenter created
 * with the tab drives them. One MeasurementsModel feeds both the outline's data source and its
 * delegate, so the two agree on what each row is. Interaction mode switches, annotation state
 * refreshes and document context switches all end in refreshing the tool strip's item states.
 */
using System;
using System.Collections.Generic;

using CoreGraphics;

using AppKit;
using Foundation;

using MacMirilixPDF;

using Mirilix.Core.Application.EventsCore;
using Mirilix.PDF.Dependencies;

using MacUIControls;

using Local = Mirilix.Apple.Resources.Resources;

using Mac.Common.Dock;
using Mac.Common.Dock.Properties;

using Mac.Common.Application;
using Mac.Common.ToolStrip;

using PlatformCommon;
using Constants = MacUIControls.Constants;

using PDFMeasurement = Mirilix.PDF.Measurement;

namespace Mac.Common
{
	public class MeasurementsTab : DockTab, IMeasurementsView
	{
        //Member Variables
        public const string DOCK_TAB_KEY = "Measurements";

        /// <summary>
        /// These captions are measured together so that LABEL_WIDTH, computed once when the type is
        /// initialised, fits the widest of them.
        /// </summary>
        private static readonly List<string> LABEL_LIST = new List<string>
        {
            Local.EqualSign,
            Local.StrPrecisionColon,
            Local.StrSubjectColon,
            Local.StrLabelColon,
            Local.StrScaleColon,
            Local.StrDepthColon
        };
		public static readonly int LABEL_WIDTH = TextRenderingUtilities.MeasureMaximumTextWidth(LABEL_LIST);

        public const int RIGHT_PADDING = 4;

        private MeasurementsOutlineView m_oOutlineView;
        private ToolStripView m_oToolStrip;

        //Constructor
        public MeasurementsTab()
        {
            // The presenter is created first because the scale, measurements and viewports views
            // are constructed with it.
            BBViewLayerBacked.BackgroundColor = Constants.DARK_GREY;
            Presenter = new MeasurementsPanelPresenter(this);

            MeasurementsModel = new MeasurementsModel();

            ScaleView = new ScaleView(Presenter, new DarkControlFactory());
            var tmpScaleSection = new MeasurementSection(Local.StrScale, ScaleView);

            MeasurementsSectionView = new MeasurementsSectionView(Presenter);
            var tmpMeasurementsSection = new MeasurementSection(Local.StrMeasurements, MeasurementsSectionView);

            ViewportsView = new ViewPortsView(new CGRect(0, 0, 100, 30), Presenter, new DarkControlFactory());
            var tmpViewportsSection = new MeasurementSection(Local.StrViewports, ViewportsView);

            MeasurementsOptionsView = new MeasurementsOptionsView();
            var measurementsOptionsSection = new MeasurementSection(Local.StrOptions, MeasurementsOptionsView);

            // Sections are added in this order, which sets the outline's row order and makes the
            // scale section Sections[0], the one RowViewForItem treats specially.
            MeasurementsModel.Add(tmpScaleSection);
            MeasurementsModel.Add(tmpMeasurementsSection);
            MeasurementsModel.Add(tmpViewportsSection);
            MeasurementsModel.Add(measurementsOptionsSection);

            // BBOutlineView removed in favor of one that doesn't allows first responder to
            // get set to the results view which results in a crash when CTRL+A is pressed while
            // that gets focus
            ScrollView = new NSScrollView();
            ScrollView.TranslatesAutoresizingMaskIntoConstraints = false;
            ScrollView.HasVerticalScroller = true;
            ScrollView.HasHorizontalScroller = true;

            m_oOutlineView = new MeasurementsOutlineView();
            m_oOutlineView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
            // The data source and the delegate share one model instance, so section indexes and
            // row types resolve the same way in both.
            m_oOutlineView.DataSource = new MeasurementsDataSource(MeasurementsModel);
            m_oOutlineView.Delegate = new MeasurementsDelegate(MeasurementsModel);

            // A single column serves as the outline column with no header view. An indentation of
            // 1 keeps content views nearly flush with their section headers.
            var tmpColumn = new NSTableColumn("Column");
            m_oOutlineView.AddColumn(tmpColumn);
            m_oOutlineView.OutlineTableColumn = tmpColumn;
            m_oOutlineView.HeaderView = null;
            m_oOutlineView.IndentationPerLevel = 1;
            m_oOutlineView.AllowsColumnResizing = false;
            m_oOutlineView.AllowsColumnReordering = false;
            m_oOutlineView.AllowsMultipleSelection = false;
            m_oOutlineView.BackgroundColor = Constants.DARK_GREY;

            ScrollView.DocumentView = m_oOutlineView;
            View.AddSubview(ScrollView);

            ScrollView.Hidden = true; // shown by the tab's loader for the active document, and on document context notification

            // BuildToolStrip adds the strip to View, which has to happen before the visual-format
            // constraints below reference it.
            m_oToolStrip = BuildToolStrip();
            m_oToolStrip.BackgroundColor = Constants.DARK_GREY;

            ConstraintUtilities.ApplyEqualWidthConstraint(View, ScrollView, View);
            NSMutableDictionary tmpViewBindings = NSMutableDictionary.FromObjectsAndKeys(new NSView[] { ScrollView, m_oToolStrip }, new NSString[] { new NSString("ScrollView"), new NSString("ToolStrip") });
            // Stacks the tool strip at a fixed 32-point height at the top, with the scroll view
            // filling the rest down to the bottom edge. The widths of both come from the
            // equal-width constraints.
            var tmpViewConstraints = NSLayoutConstraint.FromVisualFormat(
                "V:|[ToolStrip(==32)][ScrollView]|",
                NSLayoutFormatOptions.None,
                null,
                tmpViewBindings
            );
            View.AddConstraints(tmpViewConstraints);

            AApplicationMac.Core.InputManagerInterface.OnAfterInteractionModeSwitch += HandleOnAfterInteractionModeSwitch;

            // Expanding the root item recursively opens every section, so each content view is
            // visible without clicking its header.
            m_oOutlineView.ExpandItem(null, true);

            AApplicationMac.Core.ActiveAnnotationsStateProvider.OnStateRefresh += RefreshToolStrip;
            // This event is delivered on the main thread, which HandleOnDocumentContextSwitch
            // relies on because it changes view visibility.
            PDFFactory.Worker.GetEvents().GetEvent<DocumentContextSwitch>().Subscribe(HandleOnDocumentContextSwitch, evtThread: EventThreadType.Main);
        }

		/// <summary>
		/// After base disposal, detaches the interaction-mode and annotation-state handlers and the
		/// presenter's subscriptions.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			AApplicationMac.Core.ActiveAnnotationsStateProvider.OnStateRefresh -= RefreshToolStrip;
			AApplicationMac.Core.InputManagerInterface.OnAfterInteractionModeSwitch -= HandleOnAfterInteractionModeSwitch;
			Presenter.UnsubscribeFromEvents();
		}

        /// <summary>
        /// The outline is hidden while no document context is set. The tool strip is refreshed in
        /// both cases, so its buttons follow the new context.
        /// </summary>
        void HandleOnDocumentContextSwitch(DocumentContextSwitchEventArgs e)
        {
            ScrollView.Hidden = e.DocumentContext == null;

            RefreshToolStrip();
        }

        //Properties
        public ScaleView ScaleView { get; private set; }
        private MeasurementsOptionsView MeasurementsOptionsView { get; set; }
        private MeasurementsSectionView MeasurementsSectionView { get; set; }
        private ViewPortsView ViewportsView { get; set; }
        private MeasurementsModel MeasurementsModel { get; set; }

        public MeasurementsPanelPresenter Presenter { get; private set; }

		public NSScrollView ScrollView { get; private set; }

        //Private Methods
        void HandleOnAfterInteractionModeSwitch(string pStr)
        {
            RefreshToolStrip();
        }

		/// <summary>
		/// Creates the strip, adds it to View and matches its width to View, then adds the seven
		/// measuring tool buttons by feature key in the order listed.
		/// </summary>
		private ToolStripView BuildToolStrip()
		{
			var toolStripView = new ToolStripView(32);
			View.AddSubview(toolStripView);

			toolStripView.TranslatesAutoresizingMaskIntoConstraints = false;
			ConstraintUtilities.ApplyEqualWidthConstraint(View, toolStripView, View);

            AddButton("Measure.MeasureLength", toolStripView);

            AddButton("Measure.MeasureArea", toolStripView);

            AddButton("Measure.MeasurePerimeter", toolStripView);

            AddButton("Measure.MeasureVolume", toolStripView);

            AddButton("Measure.MeasureCount", toolStripView);

            AddButton("Measure.MeasureCenterRadius", toolStripView);

            AddButton("Measure.MeasureAreaCutout", toolStripView);

			return toolStripView;
		}

        /// <summary>
        /// Asks each tool strip item to recompute its state; this is shared by the three event
        /// handlers above.
        /// </summary>
        void RefreshToolStrip()
        {
            foreach (IToolStripItem item in ToolStripItems)
            {
				item.RefreshState();
            }
        }

        //IMeasurementsView Implementation
		public void ClearToolSelection() {}
		public void RefreshMeasurementTools(bool pEnabled, bool pCountEnabled) {}
		public void RefreshMeasurementToolsSelection() {}
		/// <summary>
		/// Precision choices are forwarded to the scale view's precision control.
		/// </summary>
		public void SetPrecisionItems(PDFMeasurement.APrecision[] pItems)
		{
			ScaleView.PrecisionControl.SetPrecisionItems(pItems);
		}

		public bool StoreScaleInPage { get { return ScaleView.StoreScaleInPage.State; } set { ScaleView.StoreScaleInPage.SetState(value); } }
		public bool SnapOrthogonal { get { return MeasurementsOptionsView.SnapOrthogonal.State; } set { MeasurementsOptionsView.SnapOrthogonal.SetState(value); } }
		public bool MakeAnnotation { get { return MeasurementsOptionsView.MakeAnnotation.State; } set { MeasurementsOptionsView.MakeAnnotation.SetState(value); } }

		/// <summary>
		/// A null base or target scale is written as an empty string; the getter returns the
		/// field's text as is.
		/// </summary>
		public string BaseScale { get { return ScaleView.ScaleControl.BaseScale.StringValue; } set { ScaleView.ScaleControl.BaseScale.StringValue = value ?? string.Empty; } }
		public string TargetScale { get { return ScaleView.ScaleControl.TargetScale.StringValue; } set { ScaleView.ScaleControl.TargetScale.StringValue = value ?? string.Empty; } }
		/// <summary>
		/// The unit and precision pop-ups are read by the title of the selected item and set by
		/// selecting the item with that title.
		/// </summary>
		public string BaseUnits { get { return ScaleView.ScaleControl.BaseUnits.TitleOfSelectedItem; } set { ScaleView.ScaleControl.BaseUnits.SelectItem(value); } }
		public string TargetUnits { get { return ScaleView.ScaleControl.TargetUnits.TitleOfSelectedItem; } set { ScaleView.ScaleControl.TargetUnits.SelectItem(value); } }
		public string Precision { get { return ScaleView.PrecisionControl.PrecisionDropDown.TitleOfSelectedItem; } set { ScaleView.PrecisionControl.PrecisionDropDown.SelectItem(value); } }

		/// <summary>
		/// Depth and the annotation text properties below pass the value straight to the field with
		/// no null substitution.
		/// </summary>
		public string Depth { get { return MeasurementsSectionView.DepthControl.DepthLabel.StringValue; } set { MeasurementsSectionView.DepthControl.DepthLabel.StringValue = value; } }
		public string DepthUnits { get { return MeasurementsSectionView.DepthControl.UnitDropDown.TitleOfSelectedItem; } set { MeasurementsSectionView.DepthControl.UnitDropDown.SelectItem(value); } }
		/// <summary>
		/// YScale and YScaleHidden are stored on the tab only and are not bound to any control.
		/// </summary>
		public string YScale { get; set; }
		public bool YScaleHidden { get; set; }

		/// <summary>
		/// Each Enabled property toggles the matching control directly and reads back that
		/// control's current enabled state.
		/// </summary>
		public bool StoreScaleInPageEnabled { get { return ScaleView.StoreScaleInPage.Enabled; } set { ScaleView.StoreScaleInPage.Enabled = value; } }
		public bool MakeAnnotationEnabled { get { return MeasurementsOptionsView.MakeAnnotation.Enabled; } set { MeasurementsOptionsView.MakeAnnotation.Enabled = value; } }

		public bool ClearViewportsEnabled { get { return ViewportsView.ClearViewPortsButton.Enabled; } set { ViewportsView.ClearViewPortsButton.Enabled = value; } }

		public bool BaseScaleEnabled { get { return ScaleView.ScaleControl.BaseScale.Enabled; } set { ScaleView.ScaleControl.BaseScale.Enabled = value; } }
		public bool TargetScaleEnabled { get { return ScaleView.ScaleControl.TargetScale.Enabled; } set { ScaleView.ScaleControl.TargetScale.Enabled = value; } }
		public bool BaseUnitsEnabled { get { return ScaleView.ScaleControl.BaseUnits.Enabled; } set { ScaleView.ScaleControl.BaseUnits.Enabled = value; } }
		public bool TargetUnitsEnabled { get { return ScaleView.ScaleControl.TargetUnits.Enabled; } set { ScaleView.ScaleControl.TargetUnits.Enabled = value; } }
		public bool PrecisionEnabled { get { return ScaleView.PrecisionControl.PrecisionDropDown.Enabled; } set { ScaleView.PrecisionControl.PrecisionDropDown.Enabled = value; } }
		public bool RecalculateEnabled { get { return ScaleView.ReCalculateButton.Enabled; } set { ScaleView.ReCalculateButton.Enabled = value; } }
		public bool CalibrateEnabled { get { return ScaleView.CalibrateButton.Enabled; } set { ScaleView.CalibrateButton.Enabled = value; } }

		public bool DepthEnabled { get { return MeasurementsSectionView.DepthControl.DepthLabel.Enabled; } set { MeasurementsSectionView.DepthControl.DepthLabel.Enabled = value; } }
		public bool DepthUnitsEnabled { get { return MeasurementsSectionView.DepthControl.UnitDropDown.Enabled; } set { MeasurementsSectionView.DepthControl.UnitDropDown.Enabled = value; } }

		public string AnnotationScale { get { return MeasurementsSectionView.ScaleField.StringValue; } set { MeasurementsSectionView.ScaleField.StringValue = value; } }
		public string Subject { get { return MeasurementsSectionView.SubjectField.StringValue; } set { MeasurementsSectionView.SubjectField.StringValue = value; } }
		public string Label { get { return MeasurementsSectionView.LabelField.StringValue; } set { MeasurementsSectionView.LabelField.StringValue = value; } }

        //Nested Types
        private class MeasurementsOutlineView : NSOutlineView
        {
            public MeasurementsOutlineView()
            {
            }

            /// <summary>
            /// Returning true accepts every proposed first responder, so controls embedded in the
            /// section views can take focus when clicked.
            /// </summary>
            [Export("validateProposedFirstResponder:forEvent:")]
            public bool ValidateProposedFirstResponder(NSResponder responder, NSEvent theEvent)
            {
                return true;
            }

            /// <summary>
            /// Select All sent to the outline is routed to the application's SelectAll feature
            /// instead of selecting outline rows.
            /// </summary>
            [Export("selectAll:")]
            public void SelectAll(NSObject sender)
            {
                AApplicationMac.Core.FeatureManager["SelectAll"].Execute(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Presents a two-level tree. The root's children are the model sections, each section has
        /// exactly one child (its content view), and content views are leaves.
        /// </summary>
        private class MeasurementsDataSource : NSOutlineViewDataSource
        {
            public MeasurementsDataSource(MeasurementsModel pModel)
            {
                Model = pModel;
            }

            private MeasurementsModel Model { get; set; }

            public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
            {
                // A null item means the root, so childIndex picks a section. For a section,
                // childIndex is ignored because it has only one child.
                var tmpSection = item as MeasurementSection;
                if (tmpSection == null)
                {
                    return Model.Sections[(int)childIndex];
                }

                return tmpSection.View;
            }

            /// <summary>
            /// The root and the sections are expandable; content views are not.
            /// </summary>
            public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
            {
                return item == null || item is MeasurementSection;
            }

            public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
            {
                if (item == null)
                {
                    return Model.Sections.Count;
                }

                if (item is MeasurementSection)
                {
                    return 1;
                }

                return 0;
            }
        }

        /// <summary>
        /// Turns each outline item into a row: sections become header labels and content views are
        /// used directly as the row's view.
        /// </summary>
        private class MeasurementsDelegate : NSOutlineViewDelegate
        {
            public MeasurementsDelegate(MeasurementsModel pModel)
            {
                Model = pModel;
            }

            private MeasurementsModel Model { get; set; }

            public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
            {
                var tmpSection = item as MeasurementSection;
                if (tmpSection != null)
                {
                    // The header label is the section title with a leading space, in bold 12-point
                    // white text.
                    return new BBLabel(" " + tmpSection.Title) { Font = NSFont.BoldSystemFontOfSize(12), TextColor = NSColor.White };
                }

                return item as NSView;
            }

            /// <summary>
            /// Header rows are 24 points tall. A content view row takes its view's frame height, so
            /// a 120-point-tall view gets a 120-point row. Any other item falls back to 24.
            /// </summary>
            public override nfloat GetRowHeight(NSOutlineView outlineView, NSObject item)
            {
                if (item is MeasurementSection)
                {
                    return 24;
                }

                var tmpView = item as NSView;
                if (tmpView != null)
                {
                    return tmpView.Frame.Height;
                }

                return 24;
            }

            /// <summary>
            /// Content view rows and the first section's header get an EmptySelectionRowView; every
            /// other section header gets a PropertiesRowView. Reading Sections[0] needs the model
            /// to hold at least one section, which the tab's constructor provides.
            /// </summary>
            public override NSTableRowView RowViewForItem(NSOutlineView outlineView, NSObject item)
            {
                if (!(item is MeasurementSection) || ReferenceEquals(Model.Sections[0], item))
                {
                    return new EmptySelectionRowView();
                }

                return new PropertiesRowView();
            }
        }
    }
}
