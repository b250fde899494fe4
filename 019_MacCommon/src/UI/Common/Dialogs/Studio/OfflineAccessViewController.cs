/*
 * Builds an offline-access PIN setup view entirely in code around an OfflineAccessViewModel,
 * without a nib. Every control is a lazily created property: the first read builds it and later
 * reads return the same instance, and building PinStack or ButtonStack pulls in their children the
 * same way. ViewDidLoad adds the setup label, the PIN row and the button row, then lays them out
 * with constraints. Each of the four digit fields is bound two-way to its own PinDigit property,
 * and the first three move focus to the next field once they hold text.
 */
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Graphics;
using ElriLio.UIControls;
using MacUIControls;
using AppKit;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.Common.Dialogs.Studio
{
	public class OfflineAccessViewController : NSViewController
	{
		private readonly OfflineAccessViewModel _vm;

		private BBStyledTextLabel _setupLabel;
		public BBStyledTextLabel SetupLabel => _setupLabel ?? (_setupLabel = CreateSetupLabel());

		private NSStackView   _pinStack;
		private BBStyledTextLabel _pinLabel;
		private BBStyledTextField  _pinDigit1;
		private BBStyledTextField  _pinDigit2;
		private BBStyledTextField  _pinDigit3;
		private BBStyledTextField  _pinDigit4;

		public NSStackView PinStack => _pinStack ?? (_pinStack = CreatePinStack());
		public BBStyledTextLabel PinLabel => _pinLabel ?? (_pinLabel = CreatePinLabel());
		public BBStyledTextField PinDigit1 => _pinDigit1 ?? (_pinDigit1 = CreatePinDigit1Field());
		public BBStyledTextField PinDigit2 => _pinDigit2 ?? (_pinDigit2 = CreatePinDigit2Field());
		public BBStyledTextField PinDigit3 => _pinDigit3 ?? (_pinDigit3 = CreatePinDigit3Field());
		public BBStyledTextField PinDigit4 => _pinDigit4 ?? (_pinDigit4 = CreatePinDigit4Field());

		private NSStackView _buttonStack;
		private BBStyledButton _setupButton;
		private BBStyledButton _skipButton;

		public NSStackView ButtonStack => _buttonStack ?? (_buttonStack = CreateButtonStack());
		public BBStyledButton SetupButton => _setupButton ?? (_setupButton = CreateSetupButton());
		public BBStyledButton SkipButton => _skipButton ?? (_skipButton = CreateSkipButton());

		public OfflineAccessViewController(OfflineAccessViewModel pViewModel)
		{
			_vm = pViewModel;
		}

		public override void LoadView()
		{
			// A plain NSView takes the place of nib loading; with autoresizing translation off,
			// its size comes only from the constraints added in ViewDidLoad.
			View = new NSView { TranslatesAutoresizingMaskIntoConstraints = false };
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			View.AddSubview(SetupLabel);
			View.AddSubview(PinStack);
			View.AddSubview(ButtonStack);

			// Fixes the width at 420 points; the height follows from the vertical chain below: 10
			// top inset, label, 16 gap, PIN row, 32 gap, buttons, 10 bottom inset.
			View.AddConstraint(NSLayoutConstraint.Create(View, NSLayoutAttribute.Width,
				NSLayoutRelation.Equal, 1f, 420f));

			// The label is held 10 points inside each side, leaving it 400 points of width.
			View.AddConstraint(NSLayoutConstraint.Create(SetupLabel, NSLayoutAttribute.Left,
				NSLayoutRelation.Equal, View, NSLayoutAttribute.Left, 1f, 10));
			View.AddConstraint(NSLayoutConstraint.Create(SetupLabel, NSLayoutAttribute.Right,
				NSLayoutRelation.Equal, View, NSLayoutAttribute.Right, 1f, -10));
			View.AddConstraint(NSLayoutConstraint.Create(SetupLabel, NSLayoutAttribute.Top,
				NSLayoutRelation.Equal, View, NSLayoutAttribute.Top, 1f, 10));

			// The PIN row is centred horizontally and sized by its arranged children.
			View.AddConstraint(NSLayoutConstraint.Create(PinStack, NSLayoutAttribute.CenterX,
				NSLayoutRelation.Equal, View, NSLayoutAttribute.CenterX, 1f, 0));
			View.AddConstraint(NSLayoutConstraint.Create(PinStack, NSLayoutAttribute.Top,
				NSLayoutRelation.Equal, SetupLabel, NSLayoutAttribute.Bottom, 1f, 16));

			// The buttons sit at the right edge, and their bottom anchors the bottom of the view.
			View.AddConstraint(NSLayoutConstraint.Create(ButtonStack, NSLayoutAttribute.Right,
				NSLayoutRelation.Equal, View, NSLayoutAttribute.Right, 1f, -10));
			View.AddConstraint(NSLayoutConstraint.Create(ButtonStack, NSLayoutAttribute.Top,
				NSLayoutRelation.Equal, PinStack, NSLayoutAttribute.Bottom, 1f, 32));
			View.AddConstraint(NSLayoutConstraint.Create(ButtonStack, NSLayoutAttribute.Bottom,
				NSLayoutRelation.Equal, View, NSLayoutAttribute.Bottom, 1f, -10));
		}

		#region Private Methods

		private BBStyledTextLabel CreateSetupLabel() => new BBStyledTextLabel(_vm.PinSetupLabelText)
		{
			TranslatesAutoresizingMaskIntoConstraints = false
		};

		private NSStackView CreatePinStack()
		{
			var stack = new NSStackView
			{
				TranslatesAutoresizingMaskIntoConstraints = false,
				Orientation               = NSUserInterfaceLayoutOrientation.Horizontal,
				Distribution              = NSStackViewDistribution.Fill,
				Spacing                   = 8f
			};
			
			// Arranged left to right as the PIN label followed by digits 1 to 4; reading these
			// properties is what creates the fields.
			stack.AddArrangedSubview(PinLabel);
			stack.AddArrangedSubview(PinDigit1);
			stack.AddArrangedSubview(PinDigit2);
			stack.AddArrangedSubview(PinDigit3);
			stack.AddArrangedSubview(PinDigit4);

			return stack;
		}

		private BBStyledTextLabel CreatePinLabel() => new BBStyledTextLabel(_vm.PinLabelText)
		{
			TranslatesAutoresizingMaskIntoConstraints = false
		};

		private BBStyledTextField CreatePinDigit1Field()
		{
			var field = CreatePinDigitField();

			// Fires on each edit; a non-empty value moves focus on, while clearing the field
			// leaves focus where it is.
			field.Changed += (s,e) =>  
			{
				if (!string.IsNullOrEmpty(PinDigit1.StringValue))
				{
					// selectText selects the next field's whole content, so the next keystroke
					// replaces any digit already there.
					PinDigit2.SelectText(new NSObject());// focus next field
				}
			};

			// Using Changed as the update event pushes each keystroke into PinDigit1, alongside
			// the focus handler above.
			field.SetTwoWayBinding(nameof(NSTextField.StringValue), nameof(_vm.PinDigit1), _vm, "Changed");

			return field;
		}

		private BBStyledTextField CreatePinDigit2Field()
		{
			var field = CreatePinDigitField();

			field.Changed += (s, e) =>
			{
				if (!string.IsNullOrEmpty(PinDigit2.StringValue))
				{
					PinDigit3.SelectText(new NSObject());// focus next field
				}
			};

			field.SetTwoWayBinding(nameof(NSTextField.StringValue), nameof(_vm.PinDigit2), _vm, "Changed");

			return field;
		}

		private BBStyledTextField CreatePinDigit3Field()
		{
			var field = CreatePinDigitField();

			field.Changed += (s, e) =>
			{
				if (!string.IsNullOrEmpty(PinDigit3.StringValue))
				{
					PinDigit4.SelectText(new NSObject());// focus next field
				}
			};

			field.SetTwoWayBinding(nameof(NSTextField.StringValue), nameof(_vm.PinDigit3), _vm, "Changed");

			return field;
		}

		private BBStyledTextField CreatePinDigit4Field()
		{
			var field = CreatePinDigitField();

			// The last digit has no focus handler because no field follows it.
			field.SetTwoWayBinding(nameof(NSTextField.StringValue), nameof(_vm.PinDigit4), _vm, "Changed");

			return field;
		}

		private BBStyledTextField CreatePinDigitField()
		{
			// Borrows the formatter of a BBNumbersOnlyTextField built with the arguments 0 and 9
			// to restrict what the field accepts.
			var field = new BBStyledTextField()
			{
				TranslatesAutoresizingMaskIntoConstraints = false,
				Formatter                                 = new BBNumbersOnlyTextField(0, 9).Formatter
			};

			// Fixes each digit box at 25 by 25 points, so the PIN row is the label width plus 4 ×
			// 25 for the boxes plus 4 × 8 of spacing.
			field.View.AddConstraint(NSLayoutConstraint.Create(field.View, NSLayoutAttribute.Width,
				NSLayoutRelation.Equal, 1f, 25f));
			field.View.AddConstraint(NSLayoutConstraint.Create(field.View, NSLayoutAttribute.Height,
			NSLayoutRelation.Equal, 1f, 25f));

			return field;
		}

		private NSStackView CreateButtonStack()
		{
			var stack = new NSStackView
			{
				TranslatesAutoresizingMaskIntoConstraints = false,
				Orientation = NSUserInterfaceLayoutOrientation.Horizontal,
				Distribution = NSStackViewDistribution.Fill,
				Spacing = 8f
			};

			stack.AddArrangedSubview(SetupButton);
			stack.AddArrangedSubview(SkipButton);

			return stack;
		}

		private BBStyledButton CreateSetupButton()
		{
			var button = new BBStyledButton()
			{
				Title = _vm.OkButtonTitle,
			};
			button.BindToCommand(_vm, nameof(_vm.OkCommand));

			return button;
		}

		private BBStyledButton CreateSkipButton()
		{
			var button = new BBStyledButton()
			{
				Title = _vm.CancelButtonTitle,
			};
			button.BindToCommand(_vm, nameof(_vm.CancelCommand));
			// Hidden follows RequirePin, so the Skip button disappears whenever the view model
			// requires a PIN.
			button.SetOneWayBinding(nameof(NSView.Hidden), nameof(_vm.RequirePin), _vm);

			return button;
		}
		#endregion
	}
}
