/*
 * Builds a modal panel that edits a CaptureSummaryViewModel through two checkboxes, a title field,
 * a padding percent stepper, a page-size popup and a portrait/landscape radio matrix, each wired
 * so user changes are written straight into the view model. The constructor creates every control
 * first and then arranges them with visual-format auto layout inside nested container views.
 * Padding is shown as a whole percent between 10 and 90, while the view model receives that number
 * divided by 100. Pressing OK first forces pending text edits to commit, then shows a progress
 * sheet and awaits the view model's summary command before the panel closes. The defaults button
 * is relabelled to open a margins dialog, and BBPercentStepper keeps the padding text in percent
 * form when the arrows are clicked.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.Framework.Util;
using Foundation;
using MacUIControls;
using PlatformCommon;
using static PlatformCommon.SummarySupport;

namespace Mac.Common
{
    /// <summary>Dialog for creating a capture summary.</summary>
    public class CaptureSummaryDialog : BBPanel
    {
        #region Fields

        /// <summary>
        /// Single source of truth for the dialog; every control reads its initial value from here
        /// and writes changes back here.
        /// </summary>
        private CaptureSummaryViewModel _viewModel;

        private CheckmarkLabelView _attachMediaAsLinkedFiles;
        private CheckmarkLabelView _excludeFilteredMarkups;

        private BBLabelWithTextField _title;
        private BBPercentStepper _padding;
        private BBLabel _paddingLabel;
        private PopUpButtonLabelView _pageSize;
        private NSMatrix _orientation;
        private BBLabel _orientationLabel;

        /// <summary>
        /// Stepper value, in percent units, saved when padding text editing begins;
        /// ContentPaddingEndEditing falls back to it when the typed text does not parse.
        /// </summary>
        private double _recentPaddingValue;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="CaptureSummaryDialog"/> class.
        /// </summary>
        /// <param name="pTitle">The dialog title.</param>
        /// <param name="pViewModel">The view model for the dialog.</param>
        public CaptureSummaryDialog(string pTitle, CaptureSummaryViewModel pViewModel) : base(pTitle)
        {
            // Must be assigned before CreateControls, because every control is initialised from
            // the view model.
            _viewModel = pViewModel;
            
            // Creation must come first, since LayoutControls adds the created fields as subviews
            // and would fail on null fields.
            CreateControls();
            LayoutControls();
        }

        #region Base class overrides

        /// <summary>Respond to a mouse down event.</summary>
        /// <param name="e">The <see cref="NSEvent"/>.</param>
        public override void MouseDown(NSEvent e)
        {
            // The Changed handler set up in CreateControls already copies each title edit into the
            // view model, so aborting the field editor drops focus without losing text.
            if (_title != null)
            {
                _title.TextField.AbortEditing();
            }

            if (_padding != null)
            {
                // Runs before AbortEditing so the typed padding text is parsed, clamped and pushed
                // to the view model before the field editor is dismissed.
                ContentPaddingEndEditing();
                _padding.TextField.AbortEditing();
            }

            base.MouseDown(e);
        }

        #endregion

        #region BBPanel overrides

        /// <summary>
        /// Height of the content area.
        /// </summary>
        protected override int Height
        {
            // Fixed content size of 400 by 275 points; the layout constraints in LayoutControls
            // must fit inside it.
            get { return 275; }
        }

        /// <summary>
        /// Width of the content area.
        /// </summary>
        protected override int Width
        {
            get { return 400; }
        }

        /// <summary>
        /// Show the Panel's cancel button or not.
        /// </summary>
        protected override bool HasCancelButton
        {
            get { return true; }
        }

        /// <summary>
        /// Show the Panel's default button or not.
        /// </summary>
        protected override bool HasDefaultsButton
        {
            get { return true; }
        }

        /// <summary>
        /// Setup the defaults button.
        /// </summary>
        protected override void SetUpDefaultsButton()
        {
            base.SetUpDefaultsButton();

            // The selector string must match the Export name on LaunchSetMarginsDialog; renaming
            // one without the other leaves the button with no handler.
            DefaultsButton.Title = Resources.StrSetMarginsEllipsis;
            DefaultsButton.Action = new ObjCRuntime.Selector("selectMargins");
        }

        #endregion

        #region Control setup

        /// <summary>Create the controls for the dialog.</summary>
        private void CreateControls()
        {
            // One factory is shared by the checkboxes, the title field and the page size popup.
            NativeControlFactory controlFactory = new NativeControlFactory();
            int entryWidth = 50;
            int entryHeight = 20;

            // Each checkbox starts from the view model value, and its callback copies the new
            // State back on every toggle.
            _attachMediaAsLinkedFiles = new CheckmarkLabelView(Resources.StrAttachMediaAsLinkedFiles, _viewModel.AttachMediaAsLinkedFiles, (sender, e) => _viewModel.AttachMediaAsLinkedFiles = _attachMediaAsLinkedFiles.State, controlFactory)
            { 
                TranslatesAutoresizingMaskIntoConstraints = false
            };
            _excludeFilteredMarkups = new CheckmarkLabelView(Resources.StrExcludeFilteredMarkups, _viewModel.ExcludeFilteredMarkups, (sender, e) => _viewModel.ExcludeFilteredMarkups = _excludeFilteredMarkups.State, controlFactory)
            { 
                TranslatesAutoresizingMaskIntoConstraints = false
            };

			// Measuring all four row labels together gives one common width, so the labels line up
			// down the left column.
			var labels = new List<string>
			{
				Resources.StrTitleColon,
				Resources.StrPaddingColon,
				Resources.StrPageSizeColon,
				Resources.StrOrientationColon
			};

			// Account for the padding of the Button in the NSPopUpButton
			const int BUTTON_PADDING = 8;

			var maximumWidth = labels.MeasureMaximumTextWidth(false);

            _title = new BBLabelWithTextField(Resources.StrTitleColon, controlFactory, maximumWidth, false, BUTTON_PADDING)
            {
                TranslatesAutoresizingMaskIntoConstraints = false
            };
            _title.TextField.StringValue = _viewModel.Title;
            _title.TextField.RefusesFirstResponder = true;
            _title.TextField.Changed += (sender, e) => _viewModel.Title = _title.TextField.StringValue;

            // The 10 to 90 range matches the clamp applied to typed values in
            // ContentPaddingEndEditing.
            _padding = new BBPercentStepper(new System.Drawing.RectangleF(0, 0, entryWidth, entryHeight))
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                Min = 10,
                Max = 90
            };
            _padding.TextField.Editable = true;
            _padding.TextField.RefusesFirstResponder = true;
            // Example: a view model padding of 0.253 rounds to 0.25, sets the stepper to 25 and
            // the text to "25%".
            _padding.Stepper.DoubleValue = Math.Round(_viewModel.Padding, 2) * 100;
            _padding.TextField.StringValue = _padding.Stepper.IntValue + "%";
            _padding.StepperActivatedAction = delegate
            {
                // Arrow clicks push the fraction, so a stepper value of 30 becomes 0.3.
                _viewModel.Padding = _padding.Stepper.DoubleValue / 100;
            };
            _padding.TextField.EditingBeganAction = delegate
            {
                // Captured before typing starts, so invalid text can revert to the last good
                // value.
                _recentPaddingValue = _padding.Stepper.DoubleValue;
            };
            _padding.TextField.CompletionAction = ContentPaddingEndEditing;

            _paddingLabel = new BBLabel(Resources.StrPaddingColon)
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                PreferredMaxLayoutWidth = maximumWidth,
                Alignment = NSTextAlignment.Right
            };

			_pageSize = new PopUpButtonLabelView(Resources.StrPageSizeColon, PageSizeSelected, controlFactory, BUTTON_PADDING)
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                Alignment = NSTextAlignment.Right
            };
            _pageSize.Label.PreferredMaxLayoutWidth = maximumWidth;
            // PageSizeSelected casts the selected index back to PageSizeEnum, which relies on the
            // enum values running 0, 1, 2 and so on in name order.
            _pageSize.PopupButton.AddItems(Enum.GetNames(typeof(PageSizeEnum)));
            _pageSize.PopupButton.SelectItem(_viewModel.PageSize.ToString());

			// Prototype cell for the matrix, which copies it to build each radio button.
			var buttonCell = new NSButtonCell();
			buttonCell.SetButtonType(NSButtonType.Radio);
			buttonCell.SetFont(NSFont.SystemFontOfSize(NSFont.SystemFontSize));

			labels = new List<string>
			{
				Resources.StrPortrait,
				Resources.StrLandscape
			};

			var buttonPadding = 20;
			var spacing = 8;
            var cellColumns = 2;

			// Example: if the wider orientation label measures 60, each cell is 80 wide and the
			// matrix 80 * 2 + 8 = 168.
			var buttonSmallText = labels.MeasureMaximumTextWidth(true) + buttonPadding;
			var matrixWidth = buttonSmallText * cellColumns + spacing;

			// AllowsEmptySelection false keeps one orientation selected; Target = this lets the
			// cell selectors reach the exported handlers.
			_orientation = new NSMatrix(new CoreGraphics.CGRect(0, 0, matrixWidth, entryHeight), NSMatrixMode.Radio, buttonCell, 1, cellColumns)
            {
				AllowsEmptySelection = false,
				TranslatesAutoresizingMaskIntoConstraints = false,
				CellSize = new System.Drawing.SizeF(buttonSmallText, entryHeight),
				Target = this,
				IntercellSpacing = new System.Drawing.SizeF(spacing, spacing)
			};

			_orientation.Cells[0].Title = Resources.StrPortrait;
			_orientation.Cells[0].Action = new ObjCRuntime.Selector("portraitSelected");
			// Tags hold the enum value so SelectCellWithTag can preselect the current orientation
			// from the view model.
			_orientation.Cells[0].Tag = (int)OrientationEnum.Portrait;

			_orientation.Cells[1].Title = Resources.StrLandscape;
			_orientation.Cells[1].Action = new ObjCRuntime.Selector("landscapeSelected");
			_orientation.Cells[1].Tag = (int)OrientationEnum.Landscape;

            _orientation.SelectCellWithTag((int)_viewModel.Orientation);

			_orientationLabel = new BBLabel(Resources.StrOrientationColon)
			{
				TranslatesAutoresizingMaskIntoConstraints = false,
				PreferredMaxLayoutWidth = maximumWidth,
				Alignment = NSTextAlignment.Right
			};
		}

        /// <summary>Layout the dialog controls.</summary>
        private void LayoutControls()
        {
            // Outer container holding the checkbox group above the field group; the whole is
            // placed as one section.
            var topView = new NSView
            {
                TranslatesAutoresizingMaskIntoConstraints = false
            };

            var checkboxView = new NSView
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
            };
            checkboxView.AddSubview(_attachMediaAsLinkedFiles);
            checkboxView.AddSubview(_excludeFilteredMarkups);
            topView.AddSubview(checkboxView);

            var bottomView = new NSView
            {
                TranslatesAutoresizingMaskIntoConstraints = false
            };
            topView.AddSubview(bottomView);

            bottomView.AddSubview(_title);
            bottomView.AddSubview(_padding);
            bottomView.AddSubview(_paddingLabel);
            bottomView.AddSubview(_pageSize);
            bottomView.AddSubview(_orientation);
            bottomView.AddSubview(_orientationLabel);

            // The key "topView" is mapped to checkboxView, so formats that mention [topView]
            // position the checkbox container; the outer topView object itself is not in the
            // dictionary.
            var viewsDictionary = NSMutableDictionary.FromObjectsAndKeys
			(
				new NSView[]
				{
					checkboxView, _attachMediaAsLinkedFiles, _excludeFilteredMarkups,
					bottomView, _title, _padding, _paddingLabel, _pageSize, _orientation, _orientationLabel
				},
				   new NSString[]
				   {
					   new NSString("topView"), new NSString("attachAsLinked"), new NSString("excludeFiltered"),
					   new NSString("bottomView"), new NSString("title"), new NSString("padding"), new NSString("paddingLabel"), new NSString("pageSize"), new NSString("orientation"), new NSString("orientationLabel")
				   }
			);

            // Stacks the checkboxes 5 points below the top and pins the second to the bottom,
            // which gives checkboxView its height.
            var constraintsCheckboxViewVertical = NSLayoutConstraint.FromVisualFormat("V:|-5-[attachAsLinked]-[excludeFiltered]|", 0, null, viewsDictionary);
            var constraintsCheckboxViewHorizontal = NSLayoutConstraint.FromVisualFormat("H:|[attachAsLinked]|", NSLayoutFormatOptions.AlignAllCenterY, null, viewsDictionary);

            checkboxView.AddConstraints(constraintsCheckboxViewVertical);
            checkboxView.AddConstraints(constraintsCheckboxViewHorizontal);

            // Stacks the left-hand rows with leading edges aligned and fixes the title row height
            // at 20.
            var constraintsViewVertical = NSLayoutConstraint.FromVisualFormat("V:|-[title(==20)]-[paddingLabel]-[pageSize]-[orientationLabel]", NSLayoutFormatOptions.AlignAllLeading, null, viewsDictionary); 
            var constraintsTitle = NSLayoutConstraint.FromVisualFormat("H:|[title]|", NSLayoutFormatOptions.AlignAllCenterY, null, viewsDictionary);
            // Fixes the padding label to the measured label width and places a 60-point stepper to
            // its right, centred vertically.
            var constraintsPadding = NSLayoutConstraint.FromVisualFormat(string.Format("H:[paddingLabel(=={0})]-[padding(==60)]", _paddingLabel.PreferredMaxLayoutWidth), NSLayoutFormatOptions.AlignAllCenterY, null, viewsDictionary);

            bottomView.SetComponentHeight(_padding, 23);
            // Pins the page size label to the same measured width so it lines up with the other
            // row labels.
            bottomView.AddConstraint(NSLayoutConstraint.Create(_pageSize.Label, NSLayoutAttribute.Width, NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, 1.0f, (float)_pageSize.Label.PreferredMaxLayoutWidth));
            var constraintsOrientation = NSLayoutConstraint.FromVisualFormat(string.Format("H:|[orientationLabel(=={0})]-[orientation]", _orientationLabel.PreferredMaxLayoutWidth), NSLayoutFormatOptions.AlignAllCenterY, null, viewsDictionary);

            bottomView.AddConstraints(constraintsViewVertical);
            bottomView.AddConstraints(constraintsTitle);
            bottomView.AddConstraints(constraintsPadding);
            bottomView.AddConstraints(constraintsOrientation);

            // Places the checkbox container directly above the field container, together filling
            // the outer view top to bottom.
            var constraintsTopBottom = NSLayoutConstraint.FromVisualFormat("V:|[topView][bottomView]|", 0, null, viewsDictionary);
            var constraintsBottom = NSLayoutConstraint.FromVisualFormat("H:|-[bottomView]-|", 0, null, viewsDictionary);
            var constraintsTop = NSLayoutConstraint.FromVisualFormat("H:|-[topView]-|", 0, null, viewsDictionary);

            topView.AddConstraints(constraintsTopBottom);
            topView.AddConstraints(constraintsBottom);
            topView.AddConstraints(constraintsTop);
            topView.ApplyEqualWidthConstraint(checkboxView, checkboxView);
            topView.ApplyEqualWidthConstraint(bottomView, bottomView);

            // Adds the composed view as one section titled with the options string.
            AddSection(topView, Resources.StrOptions, TitleField, pControlBelow: ButtonStrip);
        }

        #endregion
        #region Event handlers

        /// <summary>Respond to the content padding editing being completed.</summary>
        private void ContentPaddingEndEditing()
        {
            var paddingValue = _recentPaddingValue;
            var outputString = _padding.TextField.StringValue;
            
            //strip '%' if its there.
            if (outputString.EndsWith("%", StringComparison.InvariantCultureIgnoreCase))
            {
                outputString = outputString.Substring(0, outputString.Length - 1);
            }

            // Example: "95%" becomes "95", clamps to 90, shows "90%" and sets 0.9; "12.7" keeps
            // 12.7 in the stepper but shows "12%"; "abc" reverts to the value saved when editing
            // began.
            if (Double.TryParse(outputString, out paddingValue))
            {
                //constrain value
                if (paddingValue < 10)
                {
                    paddingValue = 10;
                }

                if (paddingValue > 90)
                {
                    paddingValue = 90;
                }
            }
            else
            {
                paddingValue = _recentPaddingValue;
            }
            
            // The int cast truncates the displayed text while the stepper and view model keep the
            // fractional value.
            _padding.TextField.StringValue = ((int)paddingValue) + "%";
            _padding.Stepper.DoubleValue = paddingValue;
            _viewModel.Padding = paddingValue / 100;
        }

        /// <summary>Respond to the page size being selected.</summary>
        /// <param name="sender">The object that sent the event.</param>
        /// <param name="e">The arguments of the event.</param>
        private void PageSizeSelected(object sender, EventArgs e)
        {
            // The index is cast directly to the enum, matching the name order added in
            // CreateControls.
            _viewModel.PageSize = (PageSizeEnum)_pageSize.PopupButton.IndexOfSelectedItem;
        }

        /// <summary>Respond to the orientation portrait button being clicked.</summary>
        [Export("portraitSelected")]
        private void PortraitSelected()
        {
            // Reached through the "portraitSelected" selector set on the first matrix cell.
            _viewModel.Orientation = OrientationEnum.Portrait;
        }

        /// <summary>Respond to the orientation landscape button being clicked.</summary>
        [Export("landscapeSelected")]
        private void LandscapeSelected()
        {
            // Reached through the "landscapeSelected" selector set on the second matrix cell.
            _viewModel.Orientation = OrientationEnum.Landscape;
        }

        /// <summary>Launch the set margins dialog</summary>
        [Export("selectMargins")]
        private void LaunchSetMarginsDialog()
        {   
            // The margins dialog edits the view model's shared MarginsViewModel and appears as a
            // sheet on this panel's window.
            var dlog = new SummaryMarginsDialog(Resources.StrMargins, _viewModel.MarginsViewModel);
            dlog.BeginSheet(ContentView.Window);
        }

        /// <summary>Respond to the ok button being pressed.</summary>
        public async override void OkPressed()
        {
            // A synthetic mouse down runs the MouseDown override, which commits padding text and
            // ends title editing before the command reads the view model.
            MouseDown(new NSEvent());

            // The progress sheet shows the view model's progress state while the summary is being
            // created.
            var vizBox = new ProgressDialog(_viewModel.ProgressViewModel, Resources.StrCaptureSummary);
            vizBox.BeginSheet(ContentView.Window);

            try
            {
                // Awaited so that base.OkPressed below runs only after the command has finished or
                // thrown.
                await _viewModel.CreateSummaryCommand.ExecuteAsync();
            }
            catch (Exception ex)
            {
                // Failures are reported and the progress sheet is closed here; execution then
                // continues to close the dialog.
                Mirilix.PDF.Util.PDFUtil.Report.Err(ex);
                vizBox.Close();
            }

            // The dialog closes only after creation finishes, whether or not the command succeeded.
            base.OkPressed();
        }

        #endregion
    }

    /// <summary>
    /// Numeric up/down whose text field always shows the stepper value as a whole percent.
    /// </summary>
    public class BBPercentStepper : BBNumericUpDown
    {
        public BBPercentStepper(System.Drawing.RectangleF pRect) : base(pRect)
        {
        }

        protected override void StepperActivated(object sender, EventArgs e)
        {
            // Example: a stepper value of 45.0 shows "45%", with any fraction truncated by the int
            // cast.
            TextField.StringValue = ((int)Stepper.DoubleValue).ToString() + "%";

            // The action is optional; the dialog uses it to push the new padding fraction into the
            // view model.
            if(StepperActivatedAction != null)
            {
                StepperActivatedAction();
            }
            
        }
    }
}
