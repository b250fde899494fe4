/*
 * Edits the numeric limits of a custom number column: a minimum, a maximum and a default, each
 * built from a checkbox, a text field and a stepper, plus a nested content view that hosts the
 * numeric properties controller. Each checkbox is bound two-way to HasMin, HasMax or HasDefault,
 * and that same flag enables or disables its field and stepper. The field's Text and the stepper's
 * Value bind to one TextFieldViewModel<float> per limit, and FormatText runs on that model when
 * editing of the field ends. All three steppers share the view model's range and stop at its ends.
 */
using System;

using AppKit;
using Foundation;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.Interfaces;
using ValviDor.ViewModel.Core.MarkupColumns.CustomColumns;
using Xamarin.Forms.Mac;
using Mirilix.Core.Localization.Properties;
using Resources = Mirilix.Core.Localization.Properties.Resources;

namespace Mac.Common.UI.Common.Dialogs.MarkupColumns
{
	/// <summary>
	/// Registered for the XIB so the view class resolves to this type; it adds nothing beyond
	/// NSView.
	/// </summary>
	[Register("CustomColumnNumberView")]
	public class CustomColumnNumberView : NSView
	{
		#region Constructors

		// Called when created from unmanaged code
		public CustomColumnNumberView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public CustomColumnNumberView(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		// Shared initialization code
		void Initialize()
		{
		}

		#endregion Constructors
	}

	[Register("CustomColumnNumberViewController")]
	public class CustomColumnNumberViewController : NSViewController
	{
		#region Members

		/// <summary>
		/// Source of every binding set in ViewDidLoad; null if the constructor received another
		/// view model type.
		/// </summary>
		private CreateCustomColumnNumberViewModel _vm;

		#endregion Members


		#region Property Definitions

		[Outlet]
		BBStyledCheckbox DefaultCheckbox { get; set; }

		[Outlet]
		BBStyledTextField DefaultField { get; set; }

		[Outlet]
		BBStyledStepper DefaultStepper { get; set; }

		[Outlet]
		BBStyledCheckbox MaxCheckbox { get; set; }

		[Outlet]
		BBStyledTextField MaxField { get; set; }

		[Outlet]
		BBStyledStepper MaxStepper { get; set; }

		[Outlet]
		BBStyledCheckbox MinCheckbox { get; set; }

		[Outlet]
		BBStyledTextField MinField { get; set; }

		[Outlet]
		BBStyledStepper MinStepper { get; set; }

		[Outlet]
		ContentView NumericContentView { get; set; }

		#endregion Properties



		#region Constructors

		// Called when created from unmanaged code
		public CustomColumnNumberViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public CustomColumnNumberViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		// Call to load from the XIB/NIB file
		public CustomColumnNumberViewController() : base("CustomColumnNumberView", NSBundle.MainBundle)
		{
			Initialize();
		}

		// Shared initialization code
		void Initialize()
		{
		}

		#endregion Constructors


		#region Properties

		// Strongly typed view accessor
		public new CustomColumnNumberView View
		{
			get
			{
				return (CustomColumnNumberView)base.View;
			}
		}

		#endregion //Properties


		#region Privates Methods

		/// <summary>
		/// Disposes each outlet that is set and clears the property, so a repeated call disposes
		/// nothing twice.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (DefaultCheckbox != null)
			{
				DefaultCheckbox.Dispose();
				DefaultCheckbox = null;
			}

			if (DefaultStepper != null)
			{
				DefaultStepper.Dispose();
				DefaultStepper = null;
			}

			if (MaxCheckbox != null)
			{
				MaxCheckbox.Dispose();
				MaxCheckbox = null;
			}

			if (MaxStepper != null)
			{
				MaxStepper.Dispose();
				MaxStepper = null;
			}

			if (MinCheckbox != null)
			{
				MinCheckbox.Dispose();
				MinCheckbox = null;
			}

			if (MinStepper != null)
			{
				MinStepper.Dispose();
				MinStepper = null;
			}

			if (NumericContentView != null)
			{
				NumericContentView.Dispose();
				NumericContentView = null;
			}

			if (MaxField != null)
			{
				MaxField.Dispose();
				MaxField = null;
			}

			if (DefaultField != null)
			{
				DefaultField.Dispose();
				DefaultField = null;
			}

			if (MinField != null)
			{
				MinField.Dispose();
				MinField = null;
			}
		}

		#endregion Private Methods


		#region Public Methods

		public CustomColumnNumberViewController(ICustomColumnViewModel pViewModel) : base("CustomColumnNumberView", NSBundle.MainBundle)
		{
			// The as cast yields null for other view model types, and ViewDidLoad reads _vm at
			// once, so callers must pass a CreateCustomColumnNumberViewModel.
			_vm = pViewModel as CreateCustomColumnNumberViewModel;
			Initialize();
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			MinCheckbox.Title = Resources.StrMinimumColon;
			MaxCheckbox.Title = Resources.StrMaximumColon;
			DefaultCheckbox.Title = Resources.StrDefaultColon;

			// The mapper makes the content view build a CustomColumnNumericViewController whenever
			// its Content is a NumericPropertiesViewModel.
			var viewControllerMapper = new ViewControllerMapper();
			viewControllerMapper.Add(typeof(NumericPropertiesViewModel), component => new CustomColumnNumericViewController(component as NumericPropertiesViewModel));

			NumericContentView.Mapper = viewControllerMapper;
			NumericContentView.Content = _vm.NumericViewModel;

			// The checkbox State is pushed into HasMin on Activated, that is on each click, with
			// CheckBoxConverter sitting between the checkbox state and the bool flag.
			MinCheckbox.SetTwoWayBinding<CreateCustomColumnNumberViewModel>(
				nameof(MinCheckbox.State),
				source => source.HasMin,
				_vm,
				"Activated",
				new CheckBoxConverter());

			MaxCheckbox.SetTwoWayBinding<CreateCustomColumnNumberViewModel>(
				nameof(MaxCheckbox.State),
				source => source.HasMax,
				_vm,
				"Activated",
				new CheckBoxConverter());

			DefaultCheckbox.SetTwoWayBinding<CreateCustomColumnNumberViewModel>(
				nameof(DefaultCheckbox.State),
				source => source.HasDefault,
				_vm,
				"Activated",
				new CheckBoxConverter());

			// Each field pushes its text into its own TextFieldViewModel<float> on every Changed
			// event, so the model follows each edit.
			MinField.SetTwoWayBinding<TextFieldViewModel<float>>(
				nameof(MinField.StringValue),
				source => source.Text,
				_vm.MinFieldVM,
				"Changed"
			);

			MaxField.SetTwoWayBinding<TextFieldViewModel<float>>(
				nameof(MaxField.StringValue),
				source => source.Text,
				_vm.MaxFieldVM,
				"Changed"
			);

			DefaultField.SetTwoWayBinding<TextFieldViewModel<float>>(
				nameof(DefaultField.StringValue),
				source => source.Text,
				_vm.DefaultFieldVM,
				"Changed"
			);

			// An unchecked limit disables its field, so a value can only be typed while its flag
			// is set.
			MinField.SetOneWayBinding<CreateCustomColumnNumberViewModel>(
				nameof(MinField.Enabled),
				source => source.HasMin,
				_vm
			);

			MaxField.SetOneWayBinding<CreateCustomColumnNumberViewModel>(
				nameof(MaxField.Enabled),
				source => source.HasMax,
				_vm
			);

			DefaultField.SetOneWayBinding<CreateCustomColumnNumberViewModel>(
				nameof(DefaultField.Enabled),
				source => source.HasDefault,
				_vm
			);

			// Formatting runs only when editing ends, not on the per-edit Changed pushes bound
			// above.
			MinField.EditingEnded += (o, e) => _vm.MinFieldVM.FormatText();
			MaxField.EditingEnded += (o, e) => _vm.MaxFieldVM.FormatText();
			DefaultField.EditingEnded += (o, e) => _vm.DefaultFieldVM.FormatText();

			// A stepper click writes FloatValue into Value of the same view model whose Text feeds
			// the matching field.
			MinStepper.SetTwoWayBinding<TextFieldViewModel<float>>(
				nameof(MinStepper.FloatValue),
				source => source.Value,
				_vm.MinFieldVM,
				"Activated"
			);

			MaxStepper.SetTwoWayBinding<TextFieldViewModel<float>>(
				nameof(MaxStepper.FloatValue),
				source => source.Value,
				_vm.MaxFieldVM,
				"Activated"
			);

			DefaultStepper.SetTwoWayBinding<TextFieldViewModel<float>>(
				nameof(DefaultStepper.FloatValue),
				source => source.Value,
				_vm.DefaultFieldVM,
				"Activated"
			);

			// As with the fields, a cleared flag disables the stepper for that limit.
			MinStepper.SetOneWayBinding<CreateCustomColumnNumberViewModel>(
				nameof(MinStepper.Enabled),
				source => source.HasMin,
				_vm
			);

			MaxStepper.SetOneWayBinding<CreateCustomColumnNumberViewModel>(
				nameof(MaxStepper.Enabled),
				source => source.HasMax,
				_vm
			);

			DefaultStepper.SetOneWayBinding<CreateCustomColumnNumberViewModel>(
				nameof(DefaultStepper.Enabled),
				source => source.HasDefault,
				_vm
			);

			// All three steppers take both bounds from the view model, so they share one range.
			MinStepper.MaxValue = _vm.NumberPickerMaxValue;
			MaxStepper.MaxValue = _vm.NumberPickerMaxValue;
			DefaultStepper.MaxValue = _vm.NumberPickerMaxValue;

			MinStepper.MinValue = _vm.NumberPickerMinValue;
			MaxStepper.MinValue = _vm.NumberPickerMinValue;
			DefaultStepper.MinValue = _vm.NumberPickerMinValue;

			// With a range of 0 to 100, a stepper at 100 stays at 100 when incremented instead of
			// wrapping round to 0.
			MinStepper.ValueWraps = false;
			MaxStepper.ValueWraps = false;
			DefaultStepper.ValueWraps = false;
		}

		#endregion Public Methods
	}
}
