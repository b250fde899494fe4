namespace Mac.Common
{
	using System;
	using System.CodeDom.Compiler;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
	using AppKit;
	using Mirilix.Core.Localization;
	using Mirilix.Core.Localization.Properties;
	using Resources = Mirilix.Core.Localization.Properties.Resources;
	using ValviDor.Model;
	using ValviDor.ViewModel.Core;
	using ValviDor.ViewModel.Core.Interfaces;
	using Mirilix.Types.Core;
	using Foundation;
	using Mac.Common.Application;
	using ElriLio.UIControls;	
	using MacUIControls;
	using Xamarin.Forms.Mac;

	[Register ("SequenceViewController")]
	public class SequenceViewController : NSViewController
	{
		ISequenceViewModel _viewModel;

		public SequenceViewController (IntPtr handle) : base (handle)
		{
			Initialize();
		}

		[Export ("initWithCoder:")]
		public SequenceViewController (NSCoder coder) : base (coder)
		{
			Initialize();
		}

		public SequenceViewController () : base ("SequenceView", NSBundle.MainBundle)
		{
			Initialize();
		}

		public SequenceViewController(IViewModel pViewModel) : base ("SequenceView", NSBundle.MainBundle)
		{
			this._viewModel = pViewModel as ISequenceViewModel;
			Initialize();
		}

		private void Initialize() {
		}

		public override void ViewDidAppear() 
		{
			this.View.Window.StyleMask = this.View.Window.StyleMask & ~NSWindowStyle.Resizable;

			base.ViewDidAppear ();
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			if (_viewModel != null ) {

				OkayButton.Title = Resources.StrOK1;
				OkayButton.BindToCommand<ISequenceViewModel>(this._viewModel, source => source.OkCommand);

				CancelButton.Title = Resources.StrCancel;
				CancelButton.BindToCommand<ISequenceViewModel>(this._viewModel, source => source.CancelCommand);

				NumberingBox.Title = Resources.StrNumbering;

				SequenceStyleLabel.StringValue = Resources.StrStyleColon;

				SequenceStyleDropDown.BindCollection(nameof(ISequenceViewModel.SequenceStyleOptions),this._viewModel);
				SequenceStyleDropDown.SetTwoWayBinding("Title", nameof(ISequenceViewModel.Style), this._viewModel, "Activated", new SequenceStyleValueConverterMac());

				PrefixLabel.StringValue = CoreLocBind.Strings.StrPrefixColon;
				PrefixTextField.SetTwoWayBinding("StringValue", nameof(ISequenceViewModel.Prefix), this._viewModel, "Changed");

				SuffixLabel.StringValue = CoreLocBind.Strings.StrSuffixColon;
				SuffixTextField.SetTwoWayBinding("StringValue", nameof(ISequenceViewModel.Suffix), this._viewModel, "Changed");

				StartLabel.StringValue = Resources.StrStartColon;
				StartTextField.SetMinimum(this._viewModel.StartMinimum);
				StartTextField.SetTwoWayBinding("StringValue", nameof(ISequenceViewModel.Start), this._viewModel, "Changed");
				StartStepper.MinValue = _viewModel.StartMinimum;
				StartStepper.MaxValue = _viewModel.StartMaximum;
				StartStepper.SetTwoWayBinding("IntValue", nameof(ISequenceViewModel.Start), this._viewModel, "Activated");
				StartStepper.ValueWraps = false;

				IncrementLabel.StringValue = Resources.StrIncrementColon;
				IncrementTextField.SetTwoWayBinding("StringValue", nameof(ISequenceViewModel.Increment), this._viewModel, "Changed");
				IncrementStepper.MinValue = _viewModel.IncrementMinimum;
				IncrementStepper.MaxValue = _viewModel.IncrementMaximum;
				IncrementStepper.SetTwoWayBinding("IntValue", nameof(ISequenceViewModel.Increment), this._viewModel, "Activated");
				IncrementStepper.ValueWraps = false;

				OptionsBox.Title = Resources.StrOptions;

				ResetModeLabel.StringValue = Resources.StrResetSequencePerColon;

				ResetModeDropDown.BindCollection(nameof(ISequenceViewModel.ResetModeOptions), this._viewModel);
				ResetModeDropDown.SetTwoWayBinding("Title", nameof(ISequenceViewModel.ResetMode), this._viewModel, "Activated", new SequenceResetModeValueConverterMac());

				RenumberCheckbox.Title = Resources.StrRenumberWhenMarkupsDeleted;
				RenumberCheckbox.SetTwoWayBinding("State", nameof(ISequenceViewModel.Renumber), this._viewModel, "Activated", new CheckBoxConverter());
			}
		}

		public new SequenceView View
		{
			get { return (SequenceView)base.View; }
		}

		[Outlet]
		BBStyledButton CancelButton { get; set; }

		[Outlet]
		BBStyledTextLabel IncrementLabel { get; set; }

		[Outlet]
		BBStyledStepper IncrementStepper { get; set; }

		[Outlet]
		BBNumbersOnlyTextField IncrementTextField { get; set; }

		[Outlet]
		NSBox NumberingBox { get; set; }

		[Outlet]
		BBStyledButton OkayButton { get; set; }

		[Outlet]
		NSBox OptionsBox { get; set; }

		[Outlet]
		BBStyledTextLabel PrefixLabel { get; set; }

		[Outlet]
		BBStyledTextField PrefixTextField { get; set; }

		[Outlet]
		BBStyledCheckbox RenumberCheckbox { get; set; }

		[Outlet]
		ResetSequenceDropdownButton ResetModeDropDown { get; set; }

		[Outlet]
		BBStyledTextLabel ResetModeLabel { get; set; }

		[Outlet]
		SequenceStyleDropdownButton SequenceStyleDropDown { get; set; }

		[Outlet]
		BBStyledTextLabel SequenceStyleLabel { get; set; }

		[Outlet]
		BBStyledTextLabel StartLabel { get; set; }

		[Outlet]
		BBStyledStepper StartStepper { get; set; }

		[Outlet]
		BBNumbersOnlyTextField StartTextField { get; set; }

		[Outlet]
		BBStyledTextLabel SuffixLabel { get; set; }

		[Outlet]
		BBStyledTextField SuffixTextField { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (CancelButton != null) {
				CancelButton.Dispose ();
				CancelButton = null;
			}

			if (IncrementLabel != null) {
				IncrementLabel.Dispose ();
				IncrementLabel = null;
			}

			if (IncrementStepper != null) {
				IncrementStepper.Dispose ();
				IncrementStepper = null;
			}

			if (IncrementTextField != null) {
				IncrementTextField.Dispose ();
				IncrementTextField = null;
			}

			if (NumberingBox != null) {
				NumberingBox.Dispose ();
				NumberingBox = null;
			}

			if (OkayButton != null) {
				OkayButton.Dispose ();
				OkayButton = null;
			}

			if (OptionsBox != null) {
				OptionsBox.Dispose ();
				OptionsBox = null;
			}

			if (PrefixLabel != null) {
				PrefixLabel.Dispose ();
				PrefixLabel = null;
			}

			if (PrefixTextField != null) {
				PrefixTextField.Dispose ();
				PrefixTextField = null;
			}

			if (ResetModeDropDown != null) {
				ResetModeDropDown.Dispose ();
				ResetModeDropDown = null;
			}

			if (ResetModeLabel != null) {
				ResetModeLabel.Dispose ();
				ResetModeLabel = null;
			}

			if (SequenceStyleDropDown != null) {
				SequenceStyleDropDown.Dispose ();
				SequenceStyleDropDown = null;
			}

			if (SequenceStyleLabel != null) {
				SequenceStyleLabel.Dispose ();
				SequenceStyleLabel = null;
			}

			if (StartLabel != null) {
				StartLabel.Dispose ();
				StartLabel = null;
			}

			if (StartStepper != null) {
				StartStepper.Dispose ();
				StartStepper = null;
			}

			if (StartTextField != null) {
				StartTextField.Dispose ();
				StartTextField = null;
			}

			if (SuffixLabel != null) {
				SuffixLabel.Dispose ();
				SuffixLabel = null;
			}

			if (SuffixTextField != null) {
				SuffixTextField.Dispose ();
				SuffixTextField = null;
			}

			if (RenumberCheckbox != null) {
				RenumberCheckbox.Dispose ();
				RenumberCheckbox = null;
			}
		}
	}
}
