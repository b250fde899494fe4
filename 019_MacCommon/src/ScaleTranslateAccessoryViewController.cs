/*
 * Drives the scale, position and rotation panel shown as an accessory view in the macOS print
 * panel. Initialize loads the nib with this controller as owner and binds text fields and steppers
 * two-way to the view model's Scale, X and Y values. It also binds the unit label and the rotation
 * dropdown, and enables the numeric inputs only when the model's scale or alignment type is
 * Custom. The radio-button actions map button tags to those types and toggle the inputs to match.
 * Each type change, and each edit, stepper click or rotation pick while the view is shown, raises
 * will/did-change on the valueChanged key, which KeyPathsForValuesAffectingPreview names so the
 * print panel redraws its preview.
 */
using AppKit;
using ValviDor.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using Foundation;
using System;
using Xamarin.Forms.Mac;

namespace Mac.Common
{
	/// <summary>
	/// Register exposes the class to the Objective-C runtime under this name, so nib files can
	/// create and connect it.
	/// </summary>
	[Register("ScaleTranslateAccessoryViewController")]
    public class ScaleTranslateAccessoryViewController : NSViewController, INSPrintPanelAccessorizing
    {
        /// <summary>
        /// Key that every change notification uses; no property holds a value for it, and it exists
        /// to be named by KeyPathsForValuesAffectingPreview.
        /// </summary>
        private const string VALUE_CHANGED_KEY = "valueChanged";
        private readonly IPrintConfigurationViewModel _vm;

		public ScaleTranslateAccessoryViewController(IntPtr handle) : base(handle)
		{
            Initialize();
        }

		[Export("initWithCoder:")]
		public ScaleTranslateAccessoryViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

        /// <summary>
        /// Loads the ScaleTranslateAccessoryView nib from the main bundle; _vm is assigned before
        /// Initialize because every binding there reads the view model.
        /// </summary>
        public ScaleTranslateAccessoryViewController(IPrintConfigurationViewModel pVM) : base("ScaleTranslateAccessoryView", NSBundle.MainBundle)
		{
			this._vm = pVM;
            Initialize();
        }

        private void Initialize()
        {
			NSArray array;
            // Loading with this controller as owner connects the Outlet properties used on the
            // following lines, so it must come first.
            NSBundle.MainBundle.LoadNibNamed("ScaleTranslateAccessoryView", this, out array);

			// Each field binds on Changed and its stepper on Activated to the same view model
			// value, so typing and stepping both update it.
			this.Scale.SetTwoWayBinding("StringValue", "Text", this._vm.Scale, "Changed");
			this.ScaleStepper.SetTwoWayBinding("StringValue", "Text", this._vm.Scale, "Activated");
			this.X.SetTwoWayBinding("StringValue", "Text", this._vm.X, "Changed");
			this.XStepper.SetTwoWayBinding("StringValue", "Text", this._vm.X, "Activated");
			this.Y.SetTwoWayBinding("StringValue", "Text", this._vm.Y, "Changed");
			this.YStepper.SetTwoWayBinding("StringValue", "Text", this._vm.Y, "Activated");

			this.UnitName.SetOneWayBinding("StringValue", "UnitTypeName", this._vm);

			this.Rotation.BindCollection<object>("PrintRotationOptions", this._vm);
			this.Rotation.BindSelectedItem<object>("SelectedPrintRotation", this._vm);

			// Both offsets start at zero, and the resulting field text is pushed to the view model
			// so field and model agree before any edit.
			this.X.FloatValue = 0;
			this.Y.FloatValue = 0;
			this._vm.X.Text = this.X.StringValue;
			this._vm.Y.Text = this.Y.StringValue;

			// Scale inputs are editable only for the Custom scale type; ScaleTypeChanged applies
			// the same rule when the type changes.
			if (_vm.PrintScaleType != PrintScaleTypes.Custom)
            {
				this.Scale.Enabled = false;
				this.ScaleStepper.Enabled = false;
			}

			if(_vm.PrintAlignmentType != PrintAlignmentTypes.Custom)
			{
				this.X.Enabled = false;
				this.XStepper.Enabled = false;
				this.Y.Enabled = false;
				this.YStepper.Enabled = false;
			}

			// Invalid input turns the field text red and valid input black, updated whenever the
			// view model reports a validity change.
			_vm.X.IsValidChanged += (sender, e) =>
			{
				X.TextColor = _vm.X.IsValid ? NSColor.Black : NSColor.Red;
			};

			_vm.Y.IsValidChanged += (sender, e) =>
			{
				Y.TextColor = _vm.Y.IsValid ? NSColor.Black : NSColor.Red;
			};

			_vm.Scale.IsValidChanged += (sender, e) =>
			{
				Scale.TextColor = _vm.Scale.IsValid ? NSColor.Black : NSColor.Red;
			};

			// Button and label titles come from localized resources, replacing whatever text the
			// nib holds.
			FitToPaper.Title = Mirilix.Apple.Resources.Resources.StrFitToPaper;
			ReduceToPaper.Title = Mirilix.Apple.Resources.Resources.StrReduceToPaper;
			FillPaper.Title = Mirilix.Apple.Resources.Resources.StrFillPaper;
			CustomScale.Title = Mirilix.Apple.Resources.Resources.StrCustomScale;
			CenterPosition.Title = Mirilix.Apple.Resources.Resources.StrCenterContent;
			CustomPosition.Title = Mirilix.Apple.Resources.Resources.StrCustomPosition;
			RotationLabel.StringValue = Mirilix.Apple.Resources.Resources.StrRotation;
		}

        /// <summary>
        /// Preview handlers are attached only while the view is shown and removed in
        /// ViewWillDisappear, so repeated show and hide cycles do not stack duplicate handlers.
        /// </summary>
        public override void ViewWillAppear()
        {
            Scale.Changed += this.TriggerPreviewUpdate;
            ScaleStepper.Activated += this.TriggerPreviewUpdate;
            X.Changed += this.TriggerPreviewUpdate;
            XStepper.Activated += this.TriggerPreviewUpdate;
            Y.Changed += this.TriggerPreviewUpdate;
            YStepper.Activated += this.TriggerPreviewUpdate;
            Rotation.Activated += this.TriggerPreviewUpdate;

            base.ViewWillAppear();
        }

        public override void ViewWillDisappear()
        {
            Scale.Changed -= this.TriggerPreviewUpdate;
            ScaleStepper.Activated -= this.TriggerPreviewUpdate;
            X.Changed -= this.TriggerPreviewUpdate;
            XStepper.Activated -= this.TriggerPreviewUpdate;
            Y.Changed -= this.TriggerPreviewUpdate;
            YStepper.Activated -= this.TriggerPreviewUpdate;
            Rotation.Activated -= this.TriggerPreviewUpdate;

            base.ViewWillDisappear();
        }

		/// <summary>
		/// Tags 0, 1, 2 and 3 select Fit to paper, Reduce to paper, Fill paper and Custom; only
		/// Custom enables the scale inputs. Any other tag, or a sender that is not a control,
		/// disables them and leaves the scale type unchanged.
		/// </summary>
		[Action("ScaleTypeChanged:")]
        private void ScaleTypeChanged(NSObject sender)
        {
            var button = sender as NSControl;
            if (button?.Tag == 3)
            {
                _vm.PrintScaleType = PrintScaleTypes.Custom;
                this.Scale.Enabled = true;
				this.ScaleStepper.Enabled = true;
            }
            else
            {
				this.Scale.Enabled = false;
				this.ScaleStepper.Enabled = false;

				if (button?.Tag == 0)
                {
                    _vm.PrintScaleType = PrintScaleTypes.FitToPaper;
                } 
                else if (button?.Tag == 1)
                {
                    _vm.PrintScaleType = PrintScaleTypes.ReduceToPaper;
                } else if (button?.Tag == 2)
                {
                    _vm.PrintScaleType = PrintScaleTypes.FillPaper;
                }
            }

            // A will/did-change pair on the same key tells observers the preview depends on
            // something new, without any stored value changing.
            WillChangeValue(VALUE_CHANGED_KEY);
            DidChangeValue(VALUE_CHANGED_KEY);
        }

		/// <summary>
		/// Tag 0 centers content and disables the offset inputs, tag 1 chooses a custom position
		/// and enables them; any other tag changes nothing but still notifies.
		/// </summary>
		[Action("PositionTypeChanged:")]
        private void PositionTypeChanged(NSObject sender)
        {
            var button = sender as NSControl;
            if (button?.Tag == 0)
            {
                _vm.PrintAlignmentType = PrintAlignmentTypes.CenterOnPaper;

				this.X.Enabled = false;
				this.XStepper.Enabled = false;
				this.Y.Enabled = false;
				this.YStepper.Enabled = false;
            } else if (button?.Tag == 1)
            {
                _vm.PrintAlignmentType = PrintAlignmentTypes.Custom;

				this.X.Enabled = true;
				this.XStepper.Enabled = true;
				this.Y.Enabled = true;
				this.YStepper.Enabled = true;
			}

            WillChangeValue(VALUE_CHANGED_KEY);
            DidChangeValue(VALUE_CHANGED_KEY);
        }

		/// <summary>
		/// Shared handler for field, stepper and dropdown events; its only effect is the change
		/// notification on the preview key.
		/// </summary>
		private void TriggerPreviewUpdate(object sender, EventArgs e)
		{
			WillChangeValue(VALUE_CHANGED_KEY);
			DidChangeValue(VALUE_CHANGED_KEY);
		}

		/// <summary>
		/// The print panel observes the key paths returned here and refreshes its preview when any
		/// of them changes, which ties the notifications above to the preview.
		/// </summary>
		public NSSet KeyPathsForValuesAffectingPreview()
		{
			return new NSSet(VALUE_CHANGED_KEY);
		}

		/// <summary>
		/// An empty array adds no entries to the print panel's summary.
		/// </summary>
		public NSDictionary[] LocalizedSummaryItems()
		{
            return new NSDictionary[0];
		}

		/// <summary>
		/// Hides the base View with a typed cast; the nib's root view must be a
		/// ScaleTranslateAccessoryView or the cast throws InvalidCastException.
		/// </summary>
		public new ScaleTranslateAccessoryView View
		{
			get { return (ScaleTranslateAccessoryView)base.View; }
		}

		/// <summary>
		/// Outlet properties are filled when the nib loads in Initialize and stay null before that.
		/// </summary>
		[Outlet]
		private NSButton CenterPosition { get; set; }

		[Outlet]
		private NSButton CustomPosition { get; set; }

		[Outlet]
		private NSButton CustomScale { get; set; }

		[Outlet]
		private NSButton FillPaper { get; set; }

		[Outlet]
		private NSButton FitToPaper { get; set; }

		[Outlet]
		private NSButton ReduceToPaper { get; set; }

		[Outlet]
		private BindableDropdownButtonDefault Rotation { get; set; }

		[Outlet]
		private NSTextField RotationLabel { get; set; }

		[Outlet]
		private NSTextField Scale { get; set; }

		[Outlet]
		private NSStepper ScaleStepper { get; set; }

		[Outlet]
		private NSTextField UnitName { get; set; }

		[Outlet]
		private NSTextField X { get; set; }

		[Outlet]
		private NSStepper XStepper { get; set; }

		[Outlet]
		private NSTextField Y { get; set; }

		[Outlet]
		private NSStepper YStepper { get; set; }

		/// <summary>
		/// Disposes each connected outlet and sets it to null, so a second call finds nothing left
		/// to dispose.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (RotationLabel != null)
			{
				RotationLabel.Dispose();
				RotationLabel = null;
			}

			if (CustomPosition != null)
			{
				CustomPosition.Dispose();
				CustomPosition = null;
			}

			if (CenterPosition != null)
			{
				CenterPosition.Dispose();
				CenterPosition = null;
			}

			if (CustomScale != null)
			{
				CustomScale.Dispose();
				CustomScale = null;
			}

			if (FillPaper != null)
			{
				FillPaper.Dispose();
				FillPaper = null;
			}

			if (FitToPaper != null)
			{
				FitToPaper.Dispose();
				FitToPaper = null;
			}

			if (ReduceToPaper != null)
			{
				ReduceToPaper.Dispose();
				ReduceToPaper = null;
			}

			if (Rotation != null)
			{
				Rotation.Dispose();
				Rotation = null;
			}

			if (Scale != null)
			{
				Scale.Dispose();
				Scale = null;
			}

			if (ScaleStepper != null)
			{
				ScaleStepper.Dispose();
				ScaleStepper = null;
			}

			if (UnitName != null)
			{
				UnitName.Dispose();
				UnitName = null;
			}

			if (X != null)
			{
				X.Dispose();
				X = null;
			}

			if (XStepper != null)
			{
				XStepper.Dispose();
				XStepper = null;
			}

			if (Y != null)
			{
				Y.Dispose();
				Y = null;
			}

			if (YStepper != null)
			{
				YStepper.Dispose();
				YStepper = null;
			}
		}
    }
}
