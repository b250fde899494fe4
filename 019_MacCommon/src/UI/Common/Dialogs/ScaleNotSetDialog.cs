/*
 * Shows a warning panel that says the page has no scale, and lets the user pick a scale, choose
 * whether to save it to the page for a page range, or switch to calibration. The constructor first
 * creates every control and adds it to ContentView, then calls SetUIConstraints, which needs all
 * of those views to exist. The view model is the shared state: the picker and checkbox bind to it
 * in both directions, the checkbox flag hides the note labels, and the two buttons run its
 * OkCommand and PerformCalibrate commands. The checkbox state decides whether the page-range
 * controls are enabled.
 */
using AppKit;
using Foundation;
using Mirilix.Core.Framework;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.Measurements;
using Mac.Common.UI.DockTabs.Measurements;
using MacUIControls;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.Common.Dialogs
{
    public class ScaleNotSetDialog: MacUIControls.BBStyledPanel
    {
        /// <summary>
        /// Supplies the title, initial scale, units and note text, and is the target of every
        /// binding and command in the dialog.
        /// </summary>
        private ScaleNotSetViewModel _viewModel;
        private BBStyledTextLabel _scaleLabel;
        private BBStyledTextLabel _pageRangeLabel;
        private BBStyledTextLabel _scaleNotSetLabel;
        private BBStyledTextLabel _enterOrSelectScaleLabel;
        private BBStyledTextLabel _noteLabel;
        private BBStyledTextLabel _noteContentLabel;
        private BBStyledCheckbox _saveScaleCheckBox;
        private ScalePicker _scaleControl;
        private PageRangeView _pageRangeView;
        private NSImageView _warningImage;
        /// <summary>
        /// When true, the title field is removed and the warning icon is anchored to the top of
        /// ContentView instead of below the title.
        /// </summary>
        private bool _sourceIsDialogService;
        
        public ScaleNotSetDialog(ScaleNotSetViewModel pViewModel, bool sourceIsDialogService = false) : base(pViewModel.Title)
        {
            _viewModel = pViewModel;
            _sourceIsDialogService = sourceIsDialogService;

            OKButton.BindToCommand(_viewModel, "OkCommand");
            // TitleField leaves the view tree here, so SetUIConstraints must not reference it in
            // this case; the conditional constraint there handles this.
            if(sourceIsDialogService)
                TitleField.RemoveFromSuperview();
            CreateIcons();
            CreateCheckbox();
            CreateLabels();
            CreateScalePicker();
            // The page-range view is created after the picker because the constraints align it
            // with the picker's left edge.
            _pageRangeView = new PageRangeView(_viewModel.CurrentPageRangeViewModel);
            ContentView.AddSubview(_pageRangeView);
            SetUIConstraints();
            // Runs after the page-range view exists so its controls match the checkbox's starting
            // state, which CreateCheckbox sets to On.
            UpdatePageRangeViewEnabled();
            // The second button is relabelled to calibrate and runs PerformCalibrate, so it does
            // not simply dismiss the dialog.
            CancelButton.Title = CoreLocBind.Strings.StrCalibrate;
            CancelButton.BindToCommand(_viewModel, "PerformCalibrate");
            OKButton.BindToCommand(_viewModel, "OkCommand");

            //Calculating maximum width for note content label
            _noteContentLabel.PreferredMaxLayoutWidth = _scaleControl.FittingSize.Width - _noteLabel.FittingSize.Width - 17;
        }

        /// <summary>
        /// Replaces the base OK button with one titled to apply the scale; the constructor later
        /// binds it to OkCommand.
        /// </summary>
        protected override void SetupOkButton()
        {
            OKButton = new BBStyledButton();
            OKButton.Title = CoreLocBind.Strings.StrApplyScale;
        }
        
        /// <summary>
        /// Builds a text column 8 pt right of the warning icon: heading, instructions, then rows
        /// for scale, checkbox, page range and note. Every constraint uses multiplier 1, so the
        /// last argument is a plain point offset.
        /// </summary>
        private void SetUIConstraints()
        {
            // The cast to NSObject gives both branches of the conditional a common type. With the
            // title removed, the icon sits 20 pt below the content top; otherwise it sits 20 pt
            // below the title's bottom.
            ContentView.AddConstraint(NSLayoutConstraint.Create(_warningImage, NSLayoutAttribute.Top, NSLayoutRelation.Equal, _sourceIsDialogService ? (NSObject)ContentView : TitleField, _sourceIsDialogService ? NSLayoutAttribute.Top : NSLayoutAttribute.Bottom, 1, 20));
            ContentView.AddConstraint(NSLayoutConstraint.Create(_warningImage, NSLayoutAttribute.Left, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Left, 1, 8));
            
            ContentView.AddConstraint(NSLayoutConstraint.Create(_scaleNotSetLabel, NSLayoutAttribute.Top, NSLayoutRelation.Equal, _warningImage, NSLayoutAttribute.Top, 1, 0));
            ContentView.AddConstraint(NSLayoutConstraint.Create(_scaleNotSetLabel, NSLayoutAttribute.Left, NSLayoutRelation.Equal, _warningImage, NSLayoutAttribute.Right, 1, 8));

            ContentView.AddConstraint(NSLayoutConstraint.Create(_enterOrSelectScaleLabel, NSLayoutAttribute.Top, NSLayoutRelation.Equal, _scaleNotSetLabel, NSLayoutAttribute.Bottom, 1, 8));
            ContentView.AddConstraint(NSLayoutConstraint.Create(_enterOrSelectScaleLabel, NSLayoutAttribute.Left, NSLayoutRelation.Equal, _scaleNotSetLabel, NSLayoutAttribute.Left, 1, 0));

            ContentView.AddConstraint(NSLayoutConstraint.Create(_scaleLabel, NSLayoutAttribute.Top, NSLayoutRelation.Equal, _enterOrSelectScaleLabel, NSLayoutAttribute.Bottom, 1, 18));
            ContentView.AddConstraint(NSLayoutConstraint.Create(_scaleLabel, NSLayoutAttribute.Left, NSLayoutRelation.Equal, _scaleNotSetLabel, NSLayoutAttribute.Left, 1, 0));
            // Together with the matching constraint on the page-range label, this gives both
            // captions the same right edge, so the picker and page-range view start at one x
            // position.
            ContentView.AddConstraint(NSLayoutConstraint.Create(_scaleLabel, NSLayoutAttribute.Right, NSLayoutRelation.Equal, _pageRangeLabel, NSLayoutAttribute.Right, 1, 0));

            ContentView.AddConstraint(NSLayoutConstraint.Create(_scaleControl, NSLayoutAttribute.Top, NSLayoutRelation.Equal, _scaleLabel, NSLayoutAttribute.Top, 1, 0));
            ContentView.AddConstraint(NSLayoutConstraint.Create(_scaleControl, NSLayoutAttribute.Left, NSLayoutRelation.Equal, _scaleLabel, NSLayoutAttribute.Right, 1, 20));
            // Stretches the picker to 8 pt from the right edge. Its resulting width also sets how
            // wide the note text may wrap.
            ContentView.AddConstraint(NSLayoutConstraint.Create(_scaleControl, NSLayoutAttribute.Right, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Right, 1, -8));
            
            ContentView.AddConstraint(NSLayoutConstraint.Create(_saveScaleCheckBox, NSLayoutAttribute.Top, NSLayoutRelation.Equal, _scaleControl, NSLayoutAttribute.Bottom, 1, 8));
            // Indents the checkbox under the picker, 20 pt right of the scale caption.
            ContentView.AddConstraint(NSLayoutConstraint.Create(_saveScaleCheckBox, NSLayoutAttribute.Left, NSLayoutRelation.Equal, _scaleLabel, NSLayoutAttribute.Right, 1, 20));

            ContentView.AddConstraint(NSLayoutConstraint.Create(_pageRangeLabel, NSLayoutAttribute.Top, NSLayoutRelation.Equal, _saveScaleCheckBox, NSLayoutAttribute.Bottom, 1, 18));
            ContentView.AddConstraint(NSLayoutConstraint.Create(_pageRangeLabel, NSLayoutAttribute.Left, NSLayoutRelation.Equal, _scaleNotSetLabel, NSLayoutAttribute.Left, 1, 0));
            ContentView.AddConstraint(NSLayoutConstraint.Create(_pageRangeLabel, NSLayoutAttribute.Right, NSLayoutRelation.Equal, _scaleLabel, NSLayoutAttribute.Right, 1, 0));

            ContentView.AddConstraint(NSLayoutConstraint.Create(_pageRangeView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, _pageRangeLabel, NSLayoutAttribute.Top, 1, 0));
            ContentView.AddConstraint(NSLayoutConstraint.Create(_pageRangeView, NSLayoutAttribute.Left, NSLayoutRelation.Equal, _scaleControl, NSLayoutAttribute.Left, 1, 0));

            // Places the note row 28 pt below the page-range view, in the same column as the
            // picker.
            ContentView.AddConstraint(NSLayoutConstraint.Create(_noteLabel, NSLayoutAttribute.Top, NSLayoutRelation.Equal, _pageRangeView, NSLayoutAttribute.Bottom, 1, 28));
            ContentView.AddConstraint(NSLayoutConstraint.Create(_noteLabel, NSLayoutAttribute.Left, NSLayoutRelation.Equal, _pageRangeView, NSLayoutAttribute.Left, 1, 0));

            ContentView.AddConstraint(NSLayoutConstraint.Create(_noteContentLabel, NSLayoutAttribute.Top, NSLayoutRelation.Equal, _noteLabel, NSLayoutAttribute.Top, 1, 0));
            // Leaves a 2 pt gap between the bold note caption and its wrapping text.
            ContentView.AddConstraint(NSLayoutConstraint.Create(_noteContentLabel, NSLayoutAttribute.Left, NSLayoutRelation.Equal, _noteLabel, NSLayoutAttribute.Right, 1, 2));
        }

        private void CreateIcons()
        {
            // The view opts out of autoresizing-mask constraints so that only the constraints in
            // SetUIConstraints position it.
            _warningImage = new NSImageView(new CoreGraphics.CGRect(0, 0, 80, 80));
            _warningImage.Image = ImageFactory.Current.Create("Resources/Misc/alert_warning.svg");
            _warningImage.TranslatesAutoresizingMaskIntoConstraints = false;
            ContentView.AddSubview(_warningImage);
        }

        private void CreateLabels()
        {
            _scaleNotSetLabel = new BBStyledTextLabel(CoreLocBind.Strings.StrScaleNotSetOnPage);
            _scaleNotSetLabel.Font = Fonts.DefaultBoldBBFont;
            ContentView.AddSubview(_scaleNotSetLabel);

            _enterOrSelectScaleLabel = new BBStyledTextLabel(CoreLocBind.Strings.StrSelectEnterOrCalibrate);
            ContentView.AddSubview(_enterOrSelectScaleLabel);

            _scaleLabel = new BBStyledTextLabel(CoreLocBind.Strings.StrScaleColon);
            ContentView.AddSubview(_scaleLabel);

            _pageRangeLabel = new BBStyledTextLabel(CoreLocBind.Strings.StrPageRangeColon);
            ContentView.AddSubview(_pageRangeLabel);

            _noteLabel = new BBStyledTextLabel(CoreLocBind.Strings.StrNoteColon);
            // Bound to SaveScaleInPage, so the note caption and its text show only while the scale
            // is not being saved to the page.
            _noteLabel.SetOneWayBinding("Hidden", "SaveScaleInPage", _viewModel);
            _noteLabel.Font = Fonts.DefaultBoldBBFont;
            ContentView.AddSubview(_noteLabel);

            // Starts with the view model's current note, and the one-way binding below replaces
            // the text whenever SetScaleNote changes.
            _noteContentLabel = new BBStyledTextLabel(_viewModel.SetScaleNote);
            _noteContentLabel.SetOneWayBinding("Hidden", "SaveScaleInPage", _viewModel);
            _noteContentLabel.SetOneWayBinding("StringValue", "SetScaleNote", _viewModel);
            // Word wrapping and multi-line mode, together with the PreferredMaxLayoutWidth set in
            // the constructor, let a long note grow downward instead of widening the dialog.
            _noteContentLabel.LineBreakMode = NSLineBreakMode.ByWordWrapping;
            _noteContentLabel.UsesSingleLineMode = false;
            ContentView.AddSubview(_noteContentLabel);
        }

        private void CreateCheckbox()
        {
            _saveScaleCheckBox = new BBStyledCheckbox();
            _saveScaleCheckBox.Title = CoreLocBind.Strings.StrSaveScaleInPage;
            // The converter maps the cell state to and from the SaveScaleInPage value, and the
            // view model is updated on the checkbox's Activated event.
            _saveScaleCheckBox.SetTwoWayBinding("State", "SaveScaleInPage", _viewModel, "Activated", new CheckBoxConverter());
            _saveScaleCheckBox.SetBinding("Enabled", "CanSaveScaleInPage", _viewModel);
            // Keeps the page-range controls' enabled state in step with the checkbox each time the
            // user toggles it.
            _saveScaleCheckBox.Activated += (a, b) => 
            {
                UpdatePageRangeViewEnabled();
            };
            // Starts checked; UpdatePageRangeViewEnabled reads this state when the constructor
            // calls it.
            _saveScaleCheckBox.State = NSCellStateValue.On;

            this.ContentView.AddSubview(_saveScaleCheckBox);
        }

        private void CreateScalePicker()
        {
            // Starts the picker with the view model's current scale and units, and the binding
            // pushes the user's choice back on the picker's OnScaleSet event.
            _scaleControl = new ScalePicker(_viewModel.SelectedScale, _viewModel.BaseUnits, _viewModel.TargetUnits);
            _scaleControl.SetTwoWayBinding("SelectedScale", "SelectedScale", _viewModel, "OnScaleSet");
            this.ContentView.AddSubview(_scaleControl);
        }

        /// <summary>
        /// The page-range controls can be edited only while the scale is set to be saved to the
        /// page.
        /// </summary>
        private void UpdatePageRangeViewEnabled()
        {
            _pageRangeView.SetControlsEnabledState(_saveScaleCheckBox.State == NSCellStateValue.On);
        }

        protected override int Width => 100;

        protected override int Height => 380;

        /// <summary>
        /// Keeps the second button, which the constructor repurposes as the calibrate action.
        /// </summary>
        protected override bool HasCancelButton => true;
    }
}
