/*
 * Lays out four stacked permission checkboxes, with a pop-up menu to the right of each of the
 * first two. InitComponents measures each checkbox caption and creates the controls, and then
 * SetConstraints pins them using those widths, so the constructor must keep that order. The
 * pop-ups are created empty here, and filling them and reading the choices is left to whoever
 * holds the view. IntrinsicContentSize reports the preferred size from the same widths.
 */
using AppKit;
using CoreGraphics;
using MacUIControls;
using Mirilix.Apple.Resources;

namespace Mac.Common
{
	public class ChangePermissionsSetPermissionsView : NSView
	{
		#region fields

		/// <summary>
		/// Added to each measured caption to give the checkbox width; for example, a 92.4-point
		/// caption gives 92 + 50 = 142.
		/// </summary>
		private const int CHECK_PADDING = 50;
		private const int COMBO_WIDTH = 300;
		private const int COMPONENT_HEIGHT = 20;
		private const int CONTENT_PADDING = 5;
		private const int NUMBER_OF_ROWS = 4;

		private int _printingTextWidth;
		private int _changesTextWidth;
		private int _copyingTextWidth;
		private int _extractTextWidth;

		#endregion

		#region ctor

		public ChangePermissionsSetPermissionsView()
		{
			InitComponents();
			SetConstraints();
		}

		#endregion

		#region props

		public NSButton PrintingCheck { get; private set; }
		public NSPopUpButton PrintingCombo { get; private set; }
		public NSButton ChangesCheck { get; private set; }
		public NSPopUpButton ChangesCombo { get; private set; }
		public NSButton CopyingCheck { get; private set; }
		public NSButton ExtractCheck { get; private set; }

		#endregion

		#region private methods

		/// <summary>
		/// Each caption is measured before its button is created, because the same width also sets
		/// the button's starting frame.
		/// </summary>
		private void InitComponents()
		{
			_printingTextWidth = (int) TextRenderingUtilities.MeasureText(Resources.StrAllowPrintingColon).Width + CHECK_PADDING;
			// The frame is only a starting size. With autoresizing translation off, SetConstraints
			// fixes the same width and height.
			PrintingCheck = new NSButton(new CGRect(0, 0, _printingTextWidth, COMPONENT_HEIGHT));
			PrintingCheck.TranslatesAutoresizingMaskIntoConstraints = false;
			PrintingCheck.SetButtonType(NSButtonType.Switch);
			PrintingCheck.Title = Resources.StrAllowPrintingColon;
			AddSubview(PrintingCheck);

			PrintingCombo = new NSPopUpButton();
			PrintingCombo.TranslatesAutoresizingMaskIntoConstraints = false;
			AddSubview(PrintingCombo);

			_changesTextWidth = ((int) TextRenderingUtilities.MeasureText(Resources.StrAllowChangesColon).Width + CHECK_PADDING);
			ChangesCheck = new NSButton(new CGRect(0, 0, _changesTextWidth, COMPONENT_HEIGHT));
			ChangesCheck.TranslatesAutoresizingMaskIntoConstraints = false;
			ChangesCheck.SetButtonType(NSButtonType.Switch);
			ChangesCheck.Title = Resources.StrAllowChangesColon;
			AddSubview(ChangesCheck);

			ChangesCombo = new NSPopUpButton();
			ChangesCombo.TranslatesAutoresizingMaskIntoConstraints = false;
			AddSubview(ChangesCombo);

			_copyingTextWidth = (int) TextRenderingUtilities.MeasureText(Resources.StrAllowCopyingTextGraphics).Width + CHECK_PADDING;
			CopyingCheck = new NSButton(new CGRect(0, 0, _copyingTextWidth, COMPONENT_HEIGHT));
			CopyingCheck.TranslatesAutoresizingMaskIntoConstraints = false;
			CopyingCheck.SetButtonType(NSButtonType.Switch);
			CopyingCheck.Title = Resources.StrAllowCopyingTextGraphics;
			AddSubview(CopyingCheck);

			_extractTextWidth = (int) TextRenderingUtilities.MeasureText(Resources.StrAllowExtractingContentAccessibility).Width + CHECK_PADDING;
			ExtractCheck = new NSButton(new CGRect(0, 0, _extractTextWidth, COMPONENT_HEIGHT));
			ExtractCheck.TranslatesAutoresizingMaskIntoConstraints = false;
			ExtractCheck.SetButtonType(NSButtonType.Switch);
			ExtractCheck.Title = Resources.StrAllowExtractingContentAccessibility;
			AddSubview(ExtractCheck);
		}

		private void SetConstraints()
		{
			ConstraintUtilities.SetPositionFromTop(this, PrintingCheck, 0);
			ConstraintUtilities.SetPositionFromLeft(this, PrintingCheck, 0);
			ConstraintUtilities.SetComponentWidth(this, PrintingCheck, _printingTextWidth);
			ConstraintUtilities.SetComponentHeight(this, PrintingCheck, COMPONENT_HEIGHT);

			// One point lower than the checkbox's top, so the pop-up sits slightly offset from its
			// caption on the shared row.
			ConstraintUtilities.SetPositionFromTop(this, PrintingCombo, 1);
			// Uses the same negative-offset convention as the password view, which leaves a
			// 5-point gap after the checkbox.
			ConstraintUtilities.SetPositionToRightOfReference(this, PrintingCheck, PrintingCombo, -CONTENT_PADDING);
			ConstraintUtilities.SetComponentWidth(this, PrintingCombo, COMBO_WIDTH);
			ConstraintUtilities.SetComponentHeight(this, PrintingCombo, COMPONENT_HEIGHT);

			ConstraintUtilities.SetPositionBelowReference(this, PrintingCheck, ChangesCheck, CONTENT_PADDING);
			ConstraintUtilities.SetPositionFromLeft(this, ChangesCheck, 0);
			ConstraintUtilities.SetComponentWidth(this, ChangesCheck, _changesTextWidth);
			ConstraintUtilities.SetComponentHeight(this, ChangesCheck, COMPONENT_HEIGHT);

			ConstraintUtilities.SetPositionBelowReference(this, PrintingCheck, ChangesCombo, CONTENT_PADDING);
			ConstraintUtilities.SetPositionToRightOfReference(this, ChangesCheck, ChangesCombo, -CONTENT_PADDING);
			ConstraintUtilities.SetComponentWidth(this, ChangesCombo, COMBO_WIDTH);
			ConstraintUtilities.SetComponentHeight(this, ChangesCombo, COMPONENT_HEIGHT);

			// The third row is measured from the changes pop-up rather than from its checkbox. The
			// last two rows hold a checkbox only.
			ConstraintUtilities.SetPositionBelowReference(this, ChangesCombo, CopyingCheck, CONTENT_PADDING);
			ConstraintUtilities.SetPositionFromLeft(this, CopyingCheck, 0);
			ConstraintUtilities.SetComponentWidth(this, CopyingCheck, _copyingTextWidth);
			ConstraintUtilities.SetComponentHeight(this, CopyingCheck, COMPONENT_HEIGHT);

			ConstraintUtilities.SetPositionBelowReference(this, CopyingCheck, ExtractCheck, CONTENT_PADDING);
			ConstraintUtilities.SetPositionFromLeft(this, ExtractCheck, 0);
			ConstraintUtilities.SetComponentWidth(this, ExtractCheck, _extractTextWidth);
			ConstraintUtilities.SetComponentHeight(this, ExtractCheck, COMPONENT_HEIGHT);
		}

		#endregion

		public override CGSize IntrinsicContentSize
		{
			get
			{
				// The width is the wider of the first two rows' captions plus one pop-up and one
				// gap. For example, printing 140 and changes 160 give 160 + 300 + 5 = 465.
				int w = ((_printingTextWidth > _changesTextWidth ? _printingTextWidth + COMBO_WIDTH : _changesTextWidth + COMBO_WIDTH) + CONTENT_PADDING);
				// Four rows, each 20 points tall with a 5-point gap: 80 + 20 = 100.
				int h = COMPONENT_HEIGHT * NUMBER_OF_ROWS + CONTENT_PADDING * NUMBER_OF_ROWS;
				return new CGSize((float) w, h);
			}
		}
	}
}
