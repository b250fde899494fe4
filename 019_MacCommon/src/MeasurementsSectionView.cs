/*
 * Stacks subject, label, depth and scale rows above a measurement totals table and a Clear link,
 * all wired to one MeasurementsPanelPresenter. Subject and label edits are sent to the presenter
 * when editing ends. The depth control receives the presenter directly. The table is driven by the
 * presenter's totals view model, and the Clear link is bound to that view model's
 * ClearTotalsCommand. Presenter must be assigned before the Add methods run because they read it,
 * and LayoutControls runs last because it constrains every subview they create.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using MacUIControls;
using ConstraintUtilities = MacUIControls.ConstraintUtilities;
using PlatformCommon;
using Mirilix.Apple.Resources;
using Resources = Mirilix.Apple.Resources.Resources;
using System.Collections.Generic;
using ElriLio.UIControls;
using ObjCRuntime;
using Xamarin.Forms.Mac;

namespace Mac.Common
{
	public class MeasurementsSectionView : NSView
	{
		public MeasurementsSectionView(MeasurementsPanelPresenter pPresenter)
		{
			Presenter = pPresenter;
			// Starting frame of 150×360; positions inside it come from the constraints added in
			// LayoutControls.
			var oSize = new CGSize(150, 360f);
			Frame = new CGRect(0.0f, 0.0f, oSize.Width, oSize.Height);

			AddSubjectField();
			AddLabelField();
			AddDepthField();
			AddScaleField();
			AddMeasurementTotalsTable();
			AddClearTableButton();
			LayoutControls();
		}

		public MeasurementsPanelPresenter Presenter { get; private set; }
		public BBLabelWithTextField SubjectField { get; private set; }
		public BBLabelWithTextField LabelField { get; private set; }
		public DepthControl DepthControl { get; private set; }
		public BBLabelWithTextField ScaleField { get; private set; }
		public MeasurementTotalsTableView MeasurementTotalsTable { get; private set; }
		public NSButton ClearTableButton { get; private set; }

		void AddSubjectField()
		{
			// Label column width is the measurements tab's label width minus 8; the label and
			// scale fields use the same value so their rows line up.
			SubjectField = new BBLabelWithTextField(Resources.StrSubjectColon, new DarkControlFactory(), MeasurementsTab.LABEL_WIDTH - 8);
			SubjectField.Label.TextColor = NSColor.White;
			SubjectField.TextField.EditingEnded += HandleSubjectEditingEnded;
			AddSubview(SubjectField);
		}

		void HandleSubjectEditingEnded (object sender, EventArgs e)
		{
				// Reads the field's final text when editing ends, so the presenter gets one update
				// per edit, not one per keystroke.
				Presenter.SubjectEdited(SubjectField.StringValue);
		}

		void HandleLabelEditingEnded(object sender, EventArgs e)
		{
			Presenter.LabelEdited(LabelField.StringValue);
		}

		void AddLabelField()
		{
			LabelField = new BBLabelWithTextField(Resources.StrLabelColon, new DarkControlFactory(), MeasurementsTab.LABEL_WIDTH - 8);
			LabelField.Label.TextColor = NSColor.White;
			LabelField.TextField.EditingEnded += HandleLabelEditingEnded;
			AddSubview(LabelField);
		}

		void AddScaleField()
		{
			ScaleField = new BBLabelWithTextField(Resources.StrScaleColon, new DarkControlFactory(), MeasurementsTab.LABEL_WIDTH - 8);
			ScaleField.Label.TextColor = NSColor.White;
			// The scale row is display-only; its text is set white so it reads on the dark control
			// style.
			ScaleField.Editable = false;
			ScaleField.TextField.TextColor = NSColor.White;
			AddSubview(ScaleField);
		}

		void AddDepthField()
		{
			DepthControl = new DepthControl(Presenter, new DarkControlFactory());
			AddSubview(DepthControl);
		}

		void AddMeasurementTotalsTable()
		{
			var oViewController = new MeasurementTotalsTableViewController (Presenter.MeasurementTotalsViewModel);
			MeasurementTotalsTable = oViewController.View;
			AddSubview(MeasurementTotalsTable);
		}

		void AddClearTableButton()
		{
			ClearTableButton = new BBStyledLinkLabel();
			// The command is looked up by the name "ClearTotalsCommand", so renaming that member
			// on the view model silently breaks the binding.
			ClearTableButton.BindToCommand (Presenter.MeasurementTotalsViewModel, "ClearTotalsCommand");
			ClearTableButton.Title = Resources.StrClear;
			ClearTableButton.SetButtonType(NSButtonType.MomentaryChange);
			AddSubview(ClearTableButton);
		}

		void LayoutControls()
		{
			// Each row and the table span the full width of this view.
			ConstraintUtilities.ApplyEqualWidthConstraint(this, SubjectField, this);
			ConstraintUtilities.ApplyEqualWidthConstraint(this, LabelField, this);
			ConstraintUtilities.ApplyEqualWidthConstraint(this, ScaleField, this);
			ConstraintUtilities.ApplyEqualWidthConstraint(this, DepthControl, this);
			ConstraintUtilities.ApplyEqualWidthConstraint(this, MeasurementTotalsTable, this);
			// The Clear link is pinned to the right edge and is given exactly the measured width
			// of its title.
			ConstraintUtilities.SetPositionFromRight(this, ClearTableButton, 0);
			var min = TextRenderingUtilities.MeasureMaximumTextWidth(new List<string>() { ClearTableButton.Title }, true);
			ConstraintUtilities.SetComponentWidth(this, ClearTableButton, min);

			// Maps the names used in the visual format string to their views; each key must match
			// a name in the format below.
			var oView = NSMutableDictionary.FromObjectsAndKeys
			(
				new NSObject[] { SubjectField, LabelField, DepthControl, ScaleField, MeasurementTotalsTable, ClearTableButton },
				new NSString[] { new NSString("Subject"), new NSString("Label"), new NSString("Depth"), new NSString("Scale"), new NSString("Table"), new NSString("ClearButton") }
			);

			// From the top: 4-point margin, Subject 22 high, then Label, Depth and Scale each as
			// tall as Subject with 6-point gaps, then 10 points before the table. That is 4 + 4×22
			// + 3×6 + 10 = 120 points above the table. The table takes the remaining height, and
			// the Clear link sits at the bottom with standard spacing.
			var oConstraints = NSLayoutConstraint.FromVisualFormat("V:|-4-[Subject(==22)]-6-[Label(==Subject)]-6-[Depth(==Subject)]-6-[Scale(==Subject)]-10-[Table]-[ClearButton]-|", 0, new NSDictionary (), oView);
			AddConstraints(oConstraints);
		}
	}
}
