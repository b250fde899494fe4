/*
 * Shows a panel with five labelled rows stacked under the title: server URL and email, filled from
 * the view model and disabled, then empty current, new and verify password rows for input. The
 * constructor stores the view model, creates the rows, pins them with constraints, and only then
 * sizes the content from Width and Height, because Width measures the finished layout. When OK is
 * pressed, the new and verify values are written into the view model and the current password is
 * passed as the command argument. The base OK handling runs only when the command can execute and
 * the view model then reports success.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application;
using CoreGraphics;
using MacUIControls;

namespace Mac.Common
{
	public class ChangePasswordDialog : BBPanel
	{
		/// <summary>
		/// Assigned once in the constructor. It supplies the read-only server and email values and
		/// receives the password values typed by the user.
		/// </summary>
		ChangePasswordViewModel _viewModel;

		public ChangePasswordDialog (ChangePasswordViewModel pViewModel)
			: base (Resources.StrChangePassword)
		{
			_viewModel = pViewModel;
			SetupUI ();
			// Width reads ContentView.FittingSize, which depends on the subviews and constraints
			// added by SetupUI. Sizing before SetupUI would therefore measure an empty view.
			SetContentSize (new CGSize (Width, Height));
		}

		BBLabelWithTextField ServerLabelField {
			get;
			set;
		}

		BBLabelWithTextField EmailLabelField {
			get;
			set;
		}

		BBLabelWithTextField CurrentLabelField {
			get;
			set;
		}

		BBLabelWithTextField NewLabelField {
			get;
			set;
		}

		BBLabelWithTextField VerifyLabelField {
			get;
			set;
		}

		protected override int Width {
			get {
				// The width is never below 400. For example, a fitting width of 350 gives 400, and
				// a fitting width of 520 gives 520.
				return Math.Max (400, (int)ContentView.FittingSize.Width);
			}
		}

		protected override int Height {
			get {
				// Fixed regardless of the rows' fitting height.
				return 285;
			}
		}

		protected override bool HasCancelButton {
			get { return true; }
		}

		void SetupUI ()
		{
			InitializeFields ();
			SetupConstraints ();
		}

		/// <summary>
		/// Initializes all the fields necessary for the dialog.
		/// </summary>
		void InitializeFields ()
		{
			string lStrServerURL = Resources.StrServerURLColon;
			string lStrEmail = Resources.StrEmailColon;
			string lStrCurrent = Resources.StrCurrentPasswordColon;
			string lStrNew = Resources.StrNewPasswordColon;
			string lStrVerify = Resources.StrVerifyPasswordColon;

			// All five captions are measured once, and the widest is passed to every row. This
			// gives each label the same width, so the text fields line up in one column.
			var lWidth = TextRenderingUtilities.MeasureMaximumTextWidth (new List<string> () {
				lStrServerURL,
				lStrEmail,
				lStrCurrent,
				lStrNew,
				lStrVerify
			}, false);

			// The fourth argument is false for the two read-only rows and true for the three
			// password rows. Turning off autoresizing-mask translation lets the constraints from
			// SetupConstraints position the row without conflicting constraints.
			ServerLabelField = new BBLabelWithTextField (lStrServerURL, new NativeControlFactory (), lWidth, false, 8, false);
			ServerLabelField.TranslatesAutoresizingMaskIntoConstraints = false;
			ServerLabelField.TextField.StringValue = _viewModel.ServerURL;
			// Disabled, so the user can see the values but not edit them. OkPressed never reads
			// these two rows back.
			ServerLabelField.TextField.Enabled = false;
			ContentView.AddSubview (ServerLabelField);

			EmailLabelField = new BBLabelWithTextField (lStrEmail, new NativeControlFactory (), lWidth, false, 8, false);
			EmailLabelField.TranslatesAutoresizingMaskIntoConstraints = false;
			EmailLabelField.TextField.StringValue = _viewModel.ServerEmail;
			EmailLabelField.TextField.Enabled = false;
			ContentView.AddSubview (EmailLabelField);

			// Left empty. Its text is read only in OkPressed, where it becomes the argument to
			// ExecuteAsync.
			CurrentLabelField = new BBLabelWithTextField (lStrCurrent, new NativeControlFactory (), lWidth, true, 8, false);
			CurrentLabelField.TranslatesAutoresizingMaskIntoConstraints = false;
			ContentView.AddSubview (CurrentLabelField);

			NewLabelField = new BBLabelWithTextField (lStrNew, new NativeControlFactory (), lWidth, true, 8, false);
			NewLabelField.TranslatesAutoresizingMaskIntoConstraints = false;
			ContentView.AddSubview (NewLabelField);

			VerifyLabelField = new BBLabelWithTextField (lStrVerify, new NativeControlFactory (), lWidth, true, 8, false);
			VerifyLabelField.TranslatesAutoresizingMaskIntoConstraints = false;
			ContentView.AddSubview (VerifyLabelField);
		}

		/// <summary>
		/// Setups the constraints.
		/// </summary>
		void SetupConstraints ()
		{
			// Constraints for ServerLabelField
			var lServerConstraintTop = NSLayoutConstraint.Create (ServerLabelField,
				NSLayoutAttribute.Top,
				NSLayoutRelation.Equal,
				TitleField,
				NSLayoutAttribute.Bottom, 1, 20);

			// The leading constant +20 and trailing constant −20 give a 20-point margin on each
			// side. The trailing value is negative because it means the row's trailing edge equals
			// the content's trailing edge minus 20.
			var lServerConstraintLeft = NSLayoutConstraint.Create (ServerLabelField,
				NSLayoutAttribute.Leading,
				NSLayoutRelation.Equal,
				ContentView,
				NSLayoutAttribute.Leading, 1, 20);

			var lServerConstraintRight = NSLayoutConstraint.Create (ServerLabelField,
				NSLayoutAttribute.Trailing,
				NSLayoutRelation.Equal,
				ContentView,
				NSLayoutAttribute.Trailing, 1, -20);

			// Keeps the row's bottom at least 20 points above the content view's bottom.
			var lServerConstraintBottom = NSLayoutConstraint.Create (ServerLabelField,
				NSLayoutAttribute.Bottom,
				NSLayoutRelation.LessThanOrEqual,
				ContentView,
				NSLayoutAttribute.Bottom, 1, -20);

			// Constraints for EmailLabelField
			var lEmailConstraintTop = NSLayoutConstraint.Create (EmailLabelField,
				NSLayoutAttribute.Top,
				NSLayoutRelation.Equal,
				ServerLabelField,
				NSLayoutAttribute.Bottom, 1, 20);

			// Each row's top is tied to the bottom of the row above it plus 20, so inserting a row
			// means re-pointing the next row's Top constraint.
			var lEmailConstraintLeft = NSLayoutConstraint.Create (EmailLabelField,
				NSLayoutAttribute.Leading,
				NSLayoutRelation.Equal,
				ContentView,
				NSLayoutAttribute.Leading, 1, 20);

			var lEmailConstraintRight = NSLayoutConstraint.Create (EmailLabelField,
				NSLayoutAttribute.Trailing,
				NSLayoutRelation.Equal,
				ContentView,
				NSLayoutAttribute.Trailing, 1, -20);

			var lEmailConstraintBottom = NSLayoutConstraint.Create (EmailLabelField,
				NSLayoutAttribute.Bottom,
				NSLayoutRelation.LessThanOrEqual,
				ContentView,
				NSLayoutAttribute.Bottom, 1, -20);

			// Constraints for Current
			var lCurrentConstraintTop = NSLayoutConstraint.Create (CurrentLabelField,
				NSLayoutAttribute.Top,
				NSLayoutRelation.Equal,
				EmailLabelField,
				NSLayoutAttribute.Bottom, 1, 20);

			var lCurrentConstraintLeft = NSLayoutConstraint.Create (CurrentLabelField,
				NSLayoutAttribute.Leading,
				NSLayoutRelation.Equal,
				ContentView,
				NSLayoutAttribute.Leading, 1, 20);

			var lCurrentConstraintRight = NSLayoutConstraint.Create (CurrentLabelField,
				NSLayoutAttribute.Trailing,
				NSLayoutRelation.Equal,
				ContentView,
				NSLayoutAttribute.Trailing, 1, -20);

			var lCurrentConstraintBottom = NSLayoutConstraint.Create (CurrentLabelField,
				NSLayoutAttribute.Bottom,
				NSLayoutRelation.LessThanOrEqual,
				ContentView,
				NSLayoutAttribute.Bottom, 1, -20);

			// Constraints for New
			var lNewConstraintTop = NSLayoutConstraint.Create (NewLabelField,
				NSLayoutAttribute.Top,
				NSLayoutRelation.Equal,
				CurrentLabelField,
				NSLayoutAttribute.Bottom, 1, 20);

			var lNewConstraintLeft = NSLayoutConstraint.Create (NewLabelField,
				NSLayoutAttribute.Leading,
				NSLayoutRelation.Equal,
				ContentView,
				NSLayoutAttribute.Leading, 1, 20);

			var lNewConstraintRight = NSLayoutConstraint.Create (NewLabelField,
				NSLayoutAttribute.Trailing,
				NSLayoutRelation.Equal,
				ContentView,
				NSLayoutAttribute.Trailing, 1, -20);

			var lNewConstraintBottom = NSLayoutConstraint.Create (NewLabelField,
				NSLayoutAttribute.Bottom,
				NSLayoutRelation.LessThanOrEqual,
				ContentView,
				NSLayoutAttribute.Bottom, 1, -20);

			// Constraints for Verify
			var lVerifyConstraintTop = NSLayoutConstraint.Create (VerifyLabelField,
				NSLayoutAttribute.Top,
				NSLayoutRelation.Equal,
				NewLabelField,
				NSLayoutAttribute.Bottom, 1, 20);

			var lVerifyConstraintLeft = NSLayoutConstraint.Create (VerifyLabelField,
				NSLayoutAttribute.Leading,
				NSLayoutRelation.Equal,
				ContentView,
				NSLayoutAttribute.Leading, 1, 20);

			var lVerifyConstraintRight = NSLayoutConstraint.Create (VerifyLabelField,
				NSLayoutAttribute.Trailing,
				NSLayoutRelation.Equal,
				ContentView,
				NSLayoutAttribute.Trailing, 1, -20);

			var lVerifyConstraintBottom = NSLayoutConstraint.Create (VerifyLabelField,
				NSLayoutAttribute.Bottom,
				NSLayoutRelation.LessThanOrEqual,
				ContentView,
				NSLayoutAttribute.Bottom, 1, -20);

			// Five rows times four constraints gives twenty, all installed in one call on
			// ContentView. A constraint created above but left out of this array would have no
			// effect.
			ContentView.AddConstraints (
				new NSLayoutConstraint[] {
					lServerConstraintTop,
					lServerConstraintLeft,
					lServerConstraintRight,
					lServerConstraintBottom,

					lEmailConstraintTop,
					lEmailConstraintLeft, 
					lEmailConstraintRight,
					lEmailConstraintBottom,

					lCurrentConstraintTop,
					lCurrentConstraintLeft, 
					lCurrentConstraintRight,
					lCurrentConstraintBottom,

					lNewConstraintTop,
					lNewConstraintLeft, 
					lNewConstraintRight,
					lNewConstraintBottom,

					lVerifyConstraintTop,
					lVerifyConstraintLeft,
					lVerifyConstraintRight,
					lVerifyConstraintBottom
				}
			);
		}

		/// <summary>
		/// Declared async void because it overrides the base method's signature. The panel's base
		/// OK handling is skipped whenever CanExecute is false or the change does not succeed.
		/// </summary>
		public async override void OkPressed ()
		{
			// These two values are stored on the view model before CanExecute is queried. The
			// current password travels only as the ExecuteAsync argument.
			_viewModel.NewPassword = NewLabelField.StringValue;
			_viewModel.VerifyPassword = VerifyLabelField.StringValue;

			if (_viewModel.OkCommand.CanExecute(null)) {
				await _viewModel.OkCommand.ExecuteAsync (CurrentLabelField.StringValue);

				// Read only after the awaited command has finished, so it reflects the outcome of
				// this attempt.
				if (_viewModel.SuccessfullyChangedPassword) {
					base.OkPressed ();
				}
			}
		}
	}
}
