/*
 * Builds a fixed panel with two password sections, each led by a checkbox and holding a password
 * field and a confirm field, plus a centred message line at the bottom. The constructor first
 * creates every control and measures its caption, storing the widths in fields. It then pins each
 * control with ConstraintUtilities using those widths, so these two steps must run in that order.
 * IntrinsicContentSize reads the same width fields to report the panel's preferred size. The
 * controls are exposed through read-only properties, and reading, filling and checking the fields
 * is left to whoever holds the view.
 */
using AppKit;
using CoreGraphics;
using MacUIControls;
using Mirilix.Apple.Resources;

namespace Mac.Common
{
	public class ChangePermissionsSetPasswordsView : NSView
	{
		#region fields

		/// <summary>
		/// Caption widths measured in InitComponents from the resource strings plus padding.
		/// SetConstraints and IntrinsicContentSize read them, so they stay zero until
		/// InitComponents has run.
		/// </summary>
		private int _requireWidth;
		private int _enableWidth;
		private int _openWidth;
		private int _confirmWidth;
		private int _masterWidth;

		/// <summary>
		/// Checkbox captions get 35 points of padding against 15 for plain labels, because a
		/// switch-style button draws its box inside the same frame as its title.
		/// </summary>
		private const int CHECKBOX_WIDTH_PADDING = 35;
		private const int LABEL_WIDTH_PADDING = 15;
		private const int COMPONENT_HEIGHT = 20;
		private const int FIELD_WIDTH = 150;
		private const int CONTENT_PADDING = 5;
		private const int INDENT = 30;
		private const int NUM_OF_FIELDS = 2;

		/// <summary>
		/// Counts used by IntrinsicContentSize: four horizontal gaps along one field row, and five
		/// stacked rows (two checkboxes, two field rows and the message line).
		/// </summary>
		private const int NUM_OF_WIDTH_CONTENT = 4;
		private const int NUM_OF_HEIGHT_CONTENT = 5;

		#endregion

		#region ctor

		public ChangePermissionsSetPasswordsView()
		{
			// Must come before SetConstraints, which references these controls and reads the width
			// fields; otherwise those would still be null and zero.
			InitComponents();
			SetConstraints();
		}

		#endregion

		#region props

		/// <summary>
		/// The setters are private, so only InitComponents assigns these, and callers get the same
		/// control instances that are laid out here.
		/// </summary>
		public NSButton RequireCheckBox  { get; private set; }
		public NSTextField OpenPasswordLabel  { get; private set; }
		public NSSecureTextField OpenPasswordField  { get; private set; }
		public NSTextField OpenConfirmLabel { get; private set; }
		public NSSecureTextField OpenConfirmField { get; private set; }
		public NSButton EnableCheckBox { get; private set; }
		public NSTextField MasterPasswordLabel { get; private set; }
		public NSSecureTextField MasterPasswordField { get; private set; }
		public NSTextField MasterConfirmLabel { get; private set; }
		public NSSecureTextField MasterConfirmField { get; private set; }
		public NSTextField MessageLabel { get; private set; }

		#endregion

		#region private methods

		private void InitComponents()
		{
			RequireCheckBox = new NSButton();
			// Turned off on every control so AppKit does not turn the autoresizing mask into
			// constraints that clash with the ones added in SetConstraints.
			RequireCheckBox.TranslatesAutoresizingMaskIntoConstraints = false;
			RequireCheckBox.SetButtonType(NSButtonType.Switch);
			// The measured width is truncated to an int before the padding is added, so a caption
			// measuring 150.8 points gives 150 + 35 = 185.
			_requireWidth = (int) TextRenderingUtilities.MeasureText(Resources.StrRequirePasswordOpenDocument).Width + CHECKBOX_WIDTH_PADDING;
			RequireCheckBox.Title = Resources.StrRequirePasswordOpenDocument;
			AddSubview(RequireCheckBox);

			_openWidth = (int) TextRenderingUtilities.MeasureText(Resources.StrOpenPasswordColon).Width + LABEL_WIDTH_PADDING;

			OpenPasswordLabel = new NSTextField();
			OpenPasswordLabel.TranslatesAutoresizingMaskIntoConstraints = false;
			OpenPasswordLabel.StringValue = Resources.StrOpenPasswordColon;
			// With editing, bezel and background all off, the NSTextField draws as a static
			// caption rather than as an input box.
			OpenPasswordLabel.Editable = false;
			OpenPasswordLabel.Bezeled = false;
			OpenPasswordLabel.DrawsBackground = false;
			AddSubview(OpenPasswordLabel);

			OpenPasswordField = new NSSecureTextField();
			OpenPasswordField.TranslatesAutoresizingMaskIntoConstraints = false;
			AddSubview(OpenPasswordField);

			// One width serves both confirm labels, since both show the same resource string.
			_confirmWidth = (int) TextRenderingUtilities.MeasureText(Resources.StrConfirmColon).Width + LABEL_WIDTH_PADDING;

			OpenConfirmLabel = new NSTextField();
			OpenConfirmLabel.TranslatesAutoresizingMaskIntoConstraints = false;
			OpenConfirmLabel.StringValue = Resources.StrConfirmColon;
			OpenConfirmLabel.Editable = false;
			OpenConfirmLabel.Bezeled = false;
			OpenConfirmLabel.DrawsBackground = false;
			AddSubview(OpenConfirmLabel);

			OpenConfirmField = new NSSecureTextField();
			OpenConfirmField.TranslatesAutoresizingMaskIntoConstraints = false;
			AddSubview(OpenConfirmField);

			EnableCheckBox = new NSButton();
			EnableCheckBox.TranslatesAutoresizingMaskIntoConstraints = false;
			EnableCheckBox.SetButtonType(NSButtonType.Switch);
			_enableWidth = (int) TextRenderingUtilities.MeasureText(Resources.StrEnablePermissionsLimitPrintingEditing)
				.Width + CHECKBOX_WIDTH_PADDING;
			EnableCheckBox.Title = Resources.StrEnablePermissionsLimitPrintingEditing;
			AddSubview(EnableCheckBox);

			_masterWidth = (int) TextRenderingUtilities.MeasureText(Resources.StrMasterPasswordColon).Width + LABEL_WIDTH_PADDING;

			MasterPasswordLabel = new NSTextField();
			MasterPasswordLabel.TranslatesAutoresizingMaskIntoConstraints = false;
			MasterPasswordLabel.StringValue = Resources.StrMasterPasswordColon;
			MasterPasswordLabel.Editable = false;
			MasterPasswordLabel.Bezeled = false;
			MasterPasswordLabel.DrawsBackground = false;
			AddSubview(MasterPasswordLabel);

			MasterPasswordField = new NSSecureTextField();
			MasterPasswordField.TranslatesAutoresizingMaskIntoConstraints = false;
			AddSubview(MasterPasswordField);

			MasterConfirmLabel = new NSTextField();
			MasterConfirmLabel.TranslatesAutoresizingMaskIntoConstraints = false;
			MasterConfirmLabel.StringValue = Resources.StrConfirmColon;
			MasterConfirmLabel.Editable = false;
			MasterConfirmLabel.Bezeled = false;
			MasterConfirmLabel.DrawsBackground = false;
			AddSubview(MasterConfirmLabel);

			MasterConfirmField = new NSSecureTextField();
			MasterConfirmField.TranslatesAutoresizingMaskIntoConstraints = false;
			AddSubview(MasterConfirmField);

			// Starts empty and centred. Because it fills the full width, text set later stays
			// centred below both rows.
			MessageLabel = new NSTextField();
			MessageLabel.TranslatesAutoresizingMaskIntoConstraints = false;
			MessageLabel.StringValue = string.Empty;
			MessageLabel.Editable = false;
			MessageLabel.Bezeled = false;
			MessageLabel.DrawsBackground = false;
			MessageLabel.Alignment = NSTextAlignment.Center;
			AddSubview(MessageLabel);
		}

		/// <summary>
		/// Field rows align under their checkbox; in each row the label, field, confirm label and
		/// confirm field follow one another CONTENT_PADDING apart, and the message line spans the
		/// full width.
		/// </summary>
		private void SetConstraints()
		{
			ConstraintUtilities.SetPositionFromTop(this, RequireCheckBox, 0);
			ConstraintUtilities.SetComponentWidth(this, RequireCheckBox, _requireWidth);
			ConstraintUtilities.SetComponentHeight(this, RequireCheckBox, COMPONENT_HEIGHT);

			// The open-password row sits below the top checkbox and is indented INDENT points from
			// the left. Every later control in the row is also placed below that same checkbox, so
			// the whole row shares one top edge.
			ConstraintUtilities.SetPositionBelowReference(this, RequireCheckBox, OpenPasswordLabel, CONTENT_PADDING);
			ConstraintUtilities.SetPositionFromLeft(this, OpenPasswordLabel, INDENT);
			ConstraintUtilities.SetComponentWidth(this, OpenPasswordLabel, _openWidth);
			ConstraintUtilities.SetComponentHeight(this, OpenPasswordLabel, COMPONENT_HEIGHT);

			ConstraintUtilities.SetPositionBelowReference(this, RequireCheckBox, OpenPasswordField, CONTENT_PADDING);
			ConstraintUtilities.SetPositionToRightOfReference(this, OpenPasswordLabel, OpenPasswordField, -CONTENT_PADDING);
			ConstraintUtilities.SetComponentWidth(this, OpenPasswordField, FIELD_WIDTH);
			ConstraintUtilities.SetComponentHeight(this, OpenPasswordField, COMPONENT_HEIGHT);

			ConstraintUtilities.SetPositionBelowReference(this, RequireCheckBox, OpenConfirmLabel, CONTENT_PADDING);
			// A negative offset, as ConstraintUtilities takes it, leaves a 5-point gap after the
			// field.
			ConstraintUtilities.SetPositionToRightOfReference(this, OpenPasswordField, OpenConfirmLabel, -CONTENT_PADDING);
			ConstraintUtilities.SetComponentWidth(this, OpenConfirmLabel, _confirmWidth);
			ConstraintUtilities.SetComponentHeight(this, OpenConfirmLabel, COMPONENT_HEIGHT);

			ConstraintUtilities.SetPositionBelowReference(this, RequireCheckBox, OpenConfirmField, CONTENT_PADDING);
			ConstraintUtilities.SetPositionToRightOfReference(this, OpenConfirmLabel, OpenConfirmField, -CONTENT_PADDING);
			ConstraintUtilities.SetComponentWidth(this, OpenConfirmField, FIELD_WIDTH);
			ConstraintUtilities.SetComponentHeight(this, OpenConfirmField, COMPONENT_HEIGHT);

			// Placed below the open-password label, so the first field row's height is taken from
			// that label.
			ConstraintUtilities.SetPositionBelowReference(this, OpenPasswordLabel, EnableCheckBox, CONTENT_PADDING);
			ConstraintUtilities.SetComponentWidth(this, EnableCheckBox, _enableWidth);
			ConstraintUtilities.SetComponentHeight(this, EnableCheckBox, COMPONENT_HEIGHT);

			ConstraintUtilities.SetPositionBelowReference(this, EnableCheckBox, MasterPasswordLabel, CONTENT_PADDING);
			ConstraintUtilities.SetPositionFromLeft(this, MasterPasswordLabel, INDENT);
			ConstraintUtilities.SetComponentWidth(this, MasterPasswordLabel, _masterWidth);
			ConstraintUtilities.SetComponentHeight(this, MasterPasswordLabel, COMPONENT_HEIGHT);

			ConstraintUtilities.SetPositionBelowReference(this, EnableCheckBox, MasterPasswordField, CONTENT_PADDING);
			ConstraintUtilities.SetPositionToRightOfReference(this, MasterPasswordLabel, MasterPasswordField, -CONTENT_PADDING);
			ConstraintUtilities.SetComponentWidth(this, MasterPasswordField, FIELD_WIDTH);
			ConstraintUtilities.SetComponentHeight(this, MasterPasswordField, COMPONENT_HEIGHT);

			ConstraintUtilities.SetPositionBelowReference(this, EnableCheckBox, MasterConfirmLabel, CONTENT_PADDING);
			ConstraintUtilities.SetPositionToRightOfReference(this, MasterPasswordField, MasterConfirmLabel, -CONTENT_PADDING);
			ConstraintUtilities.SetComponentWidth(this, MasterConfirmLabel, _confirmWidth);
			ConstraintUtilities.SetComponentHeight(this, MasterConfirmLabel, COMPONENT_HEIGHT);

			ConstraintUtilities.SetPositionBelowReference(this, EnableCheckBox, MasterConfirmField, CONTENT_PADDING);
			ConstraintUtilities.SetPositionToRightOfReference(this, MasterConfirmLabel, MasterConfirmField, -CONTENT_PADDING);
			ConstraintUtilities.SetComponentWidth(this, MasterConfirmField, FIELD_WIDTH);
			ConstraintUtilities.SetComponentHeight(this, MasterConfirmField, COMPONENT_HEIGHT);

			// The message line follows the master row and is measured from its confirm label.
			ConstraintUtilities.SetPositionBelowReference(this, MasterConfirmLabel, MessageLabel, CONTENT_PADDING);
			ConstraintUtilities.ApplyHorizontalFillConstraint(this, MessageLabel);
			ConstraintUtilities.SetComponentHeight(this, MessageLabel, COMPONENT_HEIGHT);
		}

		#endregion
		public override CGSize IntrinsicContentSize
		{
			get
			{
				// The width adds the longer of the two leading labels, the indent, one confirm
				// label, two fields and four gaps. For example, open 100, master 120 and confirm
				// 70 give 120 + 30 + 70 + 300 + 20 = 540.
				int w = (_openWidth > _masterWidth ? _openWidth : _masterWidth) + INDENT + _confirmWidth + FIELD_WIDTH * NUM_OF_FIELDS + CONTENT_PADDING * NUM_OF_WIDTH_CONTENT;
				// Five rows of 20 points, each counted with a 5-point gap: 100 + 25 = 125.
				int h = COMPONENT_HEIGHT * NUM_OF_HEIGHT_CONTENT + CONTENT_PADDING * NUM_OF_HEIGHT_CONTENT;
				return new CGSize(w, h);
			}
		}

	}
}
