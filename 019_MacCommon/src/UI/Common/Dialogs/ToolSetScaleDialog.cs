/*
 * Builds a fixed-size panel that lets the user either pick a scale for a tool set or choose to
 * calibrate instead. It shows a bold header, an instructions line, and a "Scale:" label with a
 * ScalePicker beside it. The picker is bound two-way to the view model's SelectedScale. The
 * panel's OK button is relabelled "use scale" and the Cancel button "Calibrate", and each is bound
 * to the view model's OkCommand and CancelCommand.
 */
using AppKit;
using Mirilix.Core.Localization.Properties;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.Measurements;
using Foundation;
using MacUIControls;
using Xamarin.Forms;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.Common.Dialogs {
    public class ToolSetScaleDialog : BBStyledPanel
    {
        private BBStyledTextLabel _calibrateHeaderLabel;
		private BBStyledTextLabel _instructionsLabel;
		private BBStyledTextLabel _scaleLabel;
        private DockTabs.Measurements.ScalePicker _scalePicker;

        private ToolSetScaleViewModel _viewModel;

        #region Constructor
        /// <summary>
        /// The steps run in a fixed order because SetUIConstraints refers to the labels and the
        /// picker, which must already be in ContentView.
        /// </summary>
        public ToolSetScaleDialog(ToolSetScaleViewModel pViewModel) : base(pViewModel.Title)
        {
            _viewModel = pViewModel;

            // Removes the base panel's title field from the layout. The title is still passed to
            // the base constructor, and the header label carries the visible heading.
            TitleField.RemoveFromSuperview();

            SetupOkCancelButtons();
            CreateLabels();
            CreateScalePicker();
            SetUIConstraints();
        }
        #endregion

        #region Setup
        private void SetupOkCancelButtons()
        {
            OKButton.Title = Mirilix.Core.Localization.CoreLocBind.Strings.StrUseScale;
            OKButton.BindToCommand(_viewModel, nameof(_viewModel.OkCommand));

			// Cancel is relabelled "Calibrate" but still runs CancelCommand, so choosing to
			// calibrate goes through the cancel path.
			CancelButton.Title = Mirilix.Core.Localization.CoreLocBind.Strings.StrCalibrate;
			CancelButton.BindToCommand(_viewModel, nameof(_viewModel.CancelCommand));
        }

		private void CreateLabels()
		{
			// The header joins the localized "Calibrate" text and the tool set name with a space.
			_calibrateHeaderLabel = new BBStyledTextLabel($"{Mirilix.Core.Localization.CoreLocBind.Strings.StrCalibrate} {_viewModel.ToolSetName}");
            _calibrateHeaderLabel.Font = Fonts.DefaultBoldBBFont;
            ContentView.AddSubview(_calibrateHeaderLabel);

			_instructionsLabel = new BBStyledTextLabel(Mirilix.Core.Localization.CoreLocBind.Strings.StrSelectEnterOrCalibrate);
			ContentView.AddSubview(_instructionsLabel);

			_scaleLabel = new BBStyledTextLabel(Mirilix.Core.Localization.CoreLocBind.Strings.StrScaleColon);
			ContentView.AddSubview(_scaleLabel);
		}

		private void CreateScalePicker()
		{
			// The picker starts at the view model's current SelectedScale. The binding below keeps
			// the two in step, with "OnScaleSet" given as the update event.
			_scalePicker = new DockTabs.Measurements.ScalePicker(_viewModel.SelectedScale, null, null);
			_scalePicker.SetTwoWayBinding(nameof(_scalePicker.SelectedScale), nameof(_viewModel.SelectedScale), _viewModel, "OnScaleSet");
			ContentView.AddSubview(_scalePicker);
		}

		/// <summary>
		/// The header sits 20 points from the top and left, and LeftAlignControls is passed the two
		/// other labels with it. The instructions sit 8 points below the header and the scale label
		/// 20 below those. The picker's top matches the scale label, 8 points to its right, with
		/// its right edge held at least 20 points inside the content.
		/// </summary>
		private void SetUIConstraints()
		{
			ContentView.AddConstraint(NSLayoutConstraint.Create(_calibrateHeaderLabel, NSLayoutAttribute.Left, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Left, 1, 20));
			ContentView.LeftAlignControls(_calibrateHeaderLabel, _instructionsLabel, _scaleLabel);

            ContentView.AddConstraint(NSLayoutConstraint.Create(_calibrateHeaderLabel, NSLayoutAttribute.Top, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Top, 1, 20));
            ContentView.AddConstraint(NSLayoutConstraint.Create(_instructionsLabel, NSLayoutAttribute.Top, NSLayoutRelation.Equal, _calibrateHeaderLabel, NSLayoutAttribute.Bottom, 1, 8));

            ContentView.AddConstraint(NSLayoutConstraint.Create(_scaleLabel, NSLayoutAttribute.Top, NSLayoutRelation.Equal, _instructionsLabel, NSLayoutAttribute.Bottom, 1, 20));
            ContentView.AddConstraint(NSLayoutConstraint.Create(_scalePicker, NSLayoutAttribute.Top, NSLayoutRelation.Equal, _scaleLabel, NSLayoutAttribute.Top, 1, 0));
            ContentView.AddConstraint(NSLayoutConstraint.Create(_scalePicker, NSLayoutAttribute.Left, NSLayoutRelation.Equal, _scaleLabel, NSLayoutAttribute.Right, 1, 8));
            ContentView.AddConstraint(NSLayoutConstraint.Create(_scalePicker, NSLayoutAttribute.Right, NSLayoutRelation.LessThanOrEqual, ContentView, NSLayoutAttribute.Right, 1, -20));
        }
        #endregion

        #region Properties
        /// <summary>
        /// The panel is a fixed 500 by 190 points, and it shows a Cancel button, which this dialog
        /// uses as Calibrate.
        /// </summary>
        protected override int Width => 500;
		protected override int Height => 190;
        protected override bool HasCancelButton => true;
        #endregion
    }
}
