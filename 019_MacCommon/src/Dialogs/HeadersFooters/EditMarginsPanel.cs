/*
 * A macOS panel for editing four page margins (top, left, bottom, right) next to a fit-content
 * checkbox, laid out entirely with Auto Layout constraints. The constructor stores both view
 * models, builds the controls, and only then subscribes to the margins view model's
 * PropertyChanged. User input flows from each stepper's text field or arrows into the view model.
 * View-model changes flow back into the steppers' values, text and maximums through the
 * property-changed handler. Arrow actions unsubscribe around their write, so the handler does not
 * run for the change the control itself made.
 */
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;
using MacUIControls;
using PlatformCommon.HeaderFooter;
using Mirilix.Apple.Resources;
using System.ComponentModel;
using Mirilix.Types.Core.Enums;
using System.Linq;

namespace Mac.Common.Dialogs.HeadersFooters
{
    public class EditMarginsPanel: NSView
    {
        /// <summary>
        /// Used both as the checkbox's height constraint and in the vertical centring sum in
        /// FitContentDistanceFromTop.
        /// </summary>
        const int FIT_CONTENT_HEIGHT = 15;
        const int FIT_CONTENT_WIDTH = 180;

        /// <summary>
        /// The height of the labels for heading, vertical and horizontal sliders
        /// </summary>
        public const int LABEL_HEIGHT = 18;

        /// <summary>
        /// The distance that all labels for heading, vertical and horizontal sliders from the top within the group box.
        /// </summary>
        public const int LABEL_POSITION_FROM_TOP = 4;

        public EditMarginsPanel(EditMarginsViewModel pMarginsViewModel, IFitContentViewModel pFitContentViewModel)
        {
            MarginsViewModel = pMarginsViewModel;
            FitContentViewModel = pFitContentViewModel;
            // SetupControls reads both view models, so the assignments must come first. The
            // subscription comes after, so the handler never runs before Top, Left, Bottom and
            // Right exist.
            SetupControls();
            MarginsViewModel.PropertyChanged += MarginsViewModel_HandlePropertyChanged;
        }

        public EditMarginsViewModel MarginsViewModel { get; set; }

        public IFitContentViewModel FitContentViewModel { get; set; }

        public FitContentCheckBoxView FitContent { get; private set; }

        public MarginStepperWithLabel Top { get; set; }
        public MarginStepperWithLabel Left { get; set; }
        public MarginStepperWithLabel Bottom { get; set; }
        public MarginStepperWithLabel Right { get; set; }
        public NSTextField MarginsLabel { get; private set; }

        public int Width
        {
            get
            {
                return 500;
            }
        }

        public int Height
        {
            get
            {
                return 78;
            }
        }

        public int FitContentDistanceFromTop
        {
            get
            {
                // Centres the checkbox in the space below the heading label. With the constants
                // shown, (78 - 18 - 4 - 15) / 2 = 41 / 2 = 20 by integer division, plus 22 gives
                // 42 points from the top.
                return /*topMargin*/22 + (Height - LABEL_HEIGHT - LABEL_POSITION_FROM_TOP - FIT_CONTENT_HEIGHT) / 2;
            }
        }

        /// <summary>
        /// Calls all four editing-ended handlers, so clicking on the panel background pushes each
        /// stepper's current text value into the view model before the base class handles the
        /// click.
        /// </summary>
        public override void MouseDown(NSEvent e)
        {
            // check to see if anything was editing in the textfield and enter it if so
            TopStepperEditingEnded();
            LeftStepperEditingEnded();
            BottomStepperEditingEnded();
            RightStepperEditingEnded();
            base.MouseDown(e);
        }

        /// <summary>
        /// Measures the string in the 12-point system font and truncates the width to an int; it is
        /// used only to size the unit area of the steppers.
        /// </summary>
        int GetStringWidth(string pString)
        {
            NSFont font = NSFont.SystemFontOfSize(12f);
            NSDictionary attributes = NSDictionary.FromObjectsAndKeys(new NSObject[] { font }, new NSObject[] { NSStringAttributeKey.Font });
            NSString nsStr = new NSString(pString);
            var size = nsStr.StringSize(attributes);
            return (int)size.Width;
        }

        private void SetupControls()
        {
            MarginsLabel = new NSTextField();
            MarginsLabel.Font = NSFont.BoldSystemFontOfSize(11.5f);
            MarginsLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            MarginsLabel.StringValue = Resources.StrMargins;
            MarginsLabel.BackgroundColor = NSColor.Clear;
            MarginsLabel.Editable = false;
            MarginsLabel.Bordered = false;
            MarginsLabel.UsesSingleLineMode = true;
            AddSubview(MarginsLabel);

            MacUIControls.ConstraintUtilities.SetComponentHeight(this, MarginsLabel, LABEL_HEIGHT);
            // The label's width constraint is the measured width of its text in the bold system
            // font, so the label grows or shrinks with the localized string.
            MacUIControls.ConstraintUtilities.SetComponentWidth(this, MarginsLabel, (int)MacUIControls.TextRenderingUtilities.MeasureText(Resources.StrMargins, NSFont.BoldSystemFontOfSize(NSFont.SystemFontSize)).Width);
            MacUIControls.ConstraintUtilities.SetPositionFromLeft(this, MarginsLabel, 0);
            MacUIControls.ConstraintUtilities.SetPositionFromTop(this, MarginsLabel, LABEL_POSITION_FROM_TOP);

            FitContent = new FitContentCheckBoxView(FitContentViewModel);
            FitContent.TranslatesAutoresizingMaskIntoConstraints = false;
            AddSubview(FitContent);
            MacUIControls.ConstraintUtilities.SetPositionFromTop(this, FitContent, FitContentDistanceFromTop);
            MacUIControls.ConstraintUtilities.SetComponentWidth(this, FitContent, FIT_CONTENT_WIDTH);
            MacUIControls.ConstraintUtilities.SetComponentHeight(this, FitContent, FIT_CONTENT_HEIGHT);
            // The abbreviated unit name is passed to every stepper and also measured below to size
            // the unit area.
            string unitStr = Mirilix.PDF.APreferences.UnitsEnuToStringAbbreviated(MarginsViewModel.Units);
            string format = "F2";
            double startVal = .1;
            int unitWidth = 30;
            // Reserves room for four digits, a space and the unit abbreviation, plus 30 points of
            // padding.
            unitWidth += GetStringWidth("0000 " + unitStr);
            // Picks the number format and start value per unit. Millimetres/centimetres use whole
            // numbers and start at 1, inches and None use one decimal, and Points and PicasDecimal
            // keep F2 and 0.1. Any other unit value also keeps those defaults.
            switch (MarginsViewModel.Units)
            {
                case UnitsEnu.MillimetersCentimeters:
                    startVal = 1;
                    format = "F0";
                    break;
                case UnitsEnu.Inches:
                    format = "F1";
                    break;
                case UnitsEnu.Points:
                    break;
                case UnitsEnu.None:
                    format = "F1";
                    break;
                case UnitsEnu.PicasDecimal:
                    break;
            }

            // Each stepper starts with its maximum and current value from the view model.
            // CompletionAction fires when text editing finishes, and StepperActivatedAction fires
            // when the arrows are used.
            Top = new MarginStepperWithLabel(Resources.StrTop, MarginsViewModel.TopMax, MarginsViewModel.Top, format, startVal, unitStr, unitWidth);
            Top.Stepper.TextField.CompletionAction = TopStepperEditingEnded;
            Top.Stepper.StepperActivatedAction = TopStepperAction;
            Left = new MarginStepperWithLabel(Resources.StrLeft, MarginsViewModel.LeftMax, MarginsViewModel.Left, format, startVal, unitStr, unitWidth);
            Left.Stepper.TextField.CompletionAction = LeftStepperEditingEnded;
            Left.Stepper.StepperActivatedAction = LeftStepperAction;
            Bottom = new MarginStepperWithLabel(Resources.StrBottom, MarginsViewModel.BottomMax, MarginsViewModel.Bottom, format, startVal, unitStr, unitWidth);
            Bottom.Stepper.TextField.CompletionAction = BottomStepperEditingEnded;
            Bottom.Stepper.StepperActivatedAction = BottomStepperAction;
            Right = new MarginStepperWithLabel(Resources.StrRight, MarginsViewModel.RightMax, MarginsViewModel.Right, format, startVal, unitStr, unitWidth);
            Right.Stepper.TextField.CompletionAction = RightStepperEditingEnded;
            Right.Stepper.StepperActivatedAction = RightStepperAction;
            AddSubview(Top);
            AddSubview(Left);
            AddSubview(Bottom);
            AddSubview(Right);

            // The two columns are placed by their right edges, at 330 and 480 points from the
            // panel's left. The rows sit at 18 and 48 points from the top, so Top/Left form the
            // first column and Bottom/Right the second.
            var distanceFromLeftStepperL = 130 + 200;
            var distanceFromLeftStepperR = distanceFromLeftStepperL + 150;
            var distanceFromTopStepperL = LABEL_HEIGHT;
            var distanceFromTopStepperR = distanceFromTopStepperL + 30;

            // The widest of the four localized labels sets a shared width, so all steppers are
            // equal in size and their right edges line up within each column.
            int maxWidth = GetMaxStepperLabelWidth();

            // All four steppers take Top's height.
            AddStepper(Top, unitWidth + maxWidth, Top.Height, distanceFromTopStepperL, distanceFromLeftStepperL);
            AddStepper(Left, unitWidth + maxWidth, Top.Height, distanceFromTopStepperR, distanceFromLeftStepperL);
            AddStepper(Bottom, unitWidth + maxWidth, Top.Height, distanceFromTopStepperL, distanceFromLeftStepperR);
            AddStepper(Right, unitWidth + maxWidth, Top.Height, distanceFromTopStepperR, distanceFromLeftStepperR);
        }

        int GetMaxStepperLabelWidth()
        {
            var vals = new List<string>();
            vals.Add(Resources.StrLeft);
            vals.Add(Resources.StrRight);
            vals.Add(Resources.StrTop);
            vals.Add(Resources.StrBottom);
            return TextRenderingUtilities.MeasureMaximumTextWidth(vals, false);
        }

        /// <summary>
        /// Sets the view's width, height and top offset, then anchors its right edge; no left
        /// constraint is added.
        /// </summary>
        void AddStepper(NSView pView, int pWidth, int pHeight, int pTop, int pDistanceFromLeft)
        {
            ConstraintUtilities.SetComponentWidth(this, pView, pWidth);
            ConstraintUtilities.SetComponentHeight(this, pView, pHeight);
            ConstraintUtilities.SetPositionFromTop(this, pView, pTop);
            RightJustify(pView, pDistanceFromLeft);
        }


        void RightJustify(NSView pView, int pDistanceFromLeft)
		{
			// This constraint means view.Right = panel.Left × 1 + pDistanceFromLeft. A wider view
			// therefore extends leftwards instead of pushing past the column edge.
			var middleProfileConstraint = NSLayoutConstraint.Create(pView,
			                                             NSLayoutAttribute.Right,
			                                             NSLayoutRelation.Equal,
			                                             this,
			                                             NSLayoutAttribute.Left,
			                                             1f, pDistanceFromLeft);
			AddConstraint(middleProfileConstraint);
        }

        /// <summary>
        /// The value from EditingEnded is written while the panel is still subscribed. If the view
        /// model raises "Top", the handler reformats the stepper, which normalizes what the user
        /// typed. The other three editing-ended methods follow the same pattern.
        /// </summary>
        void TopStepperEditingEnded()
		{
			double val;
			Top.Stepper.EditingEnded(out val);
			MarginsViewModel.Top = (float)val;
		}

        void LeftStepperEditingEnded()
        {
            double val;
            Left.Stepper.EditingEnded(out val);
            MarginsViewModel.Left = (float)val;
        }

        void RightStepperEditingEnded()
        {
            double val;
            Right.Stepper.EditingEnded(out val);
            MarginsViewModel.Right = (float)val;
        }

        void BottomStepperEditingEnded()
        {
            double val;
            Bottom.Stepper.EditingEnded(out val);
            MarginsViewModel.Bottom = (float)val;
        }

        /// <summary>
        /// Reads the raw stepper control's DoubleValue. Unsubscribing around the assignment keeps
        /// the handler from calling SetValue and SetText on the same stepper in the middle of an
        /// arrow click. The other three arrow actions do the same for their margin.
        /// </summary>
        private void LeftStepperAction()
        {
            MarginsViewModel.PropertyChanged -= MarginsViewModel_HandlePropertyChanged;
            MarginsViewModel.Left = (float)Left.Stepper.Stepper.DoubleValue;
            MarginsViewModel.PropertyChanged += MarginsViewModel_HandlePropertyChanged;
        }

        private void RightStepperAction()
        {
            MarginsViewModel.PropertyChanged -= MarginsViewModel_HandlePropertyChanged;
            MarginsViewModel.Right = (float)Right.Stepper.Stepper.DoubleValue;
            MarginsViewModel.PropertyChanged += MarginsViewModel_HandlePropertyChanged;
        }

        private void TopStepperAction()
        {
            MarginsViewModel.PropertyChanged -= MarginsViewModel_HandlePropertyChanged;
            MarginsViewModel.Top = (float)Top.Stepper.Stepper.DoubleValue;
            MarginsViewModel.PropertyChanged += MarginsViewModel_HandlePropertyChanged;
        }

        private void BottomStepperAction()
        {
            MarginsViewModel.PropertyChanged -= MarginsViewModel_HandlePropertyChanged;
            MarginsViewModel.Bottom = (float)Bottom.Stepper.Stepper.DoubleValue;
            MarginsViewModel.PropertyChanged += MarginsViewModel_HandlePropertyChanged;
        }

        /// <summary>
        /// Dispatches on literal property-name strings. Margin names refresh that stepper's value
        /// and text, while the *Max names change that stepper's upper limit. Any other name is
        /// ignored, so renaming a view-model property silently stops this panel from updating.
        /// </summary>
        void MarginsViewModel_HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Left":
                    UpdateStepperText(Left, MarginsViewModel.Left);
                    break;
                case "Right":
                    UpdateStepperText(Right, MarginsViewModel.Right);
                    break;
                case "Top":
                    UpdateStepperText(Top, MarginsViewModel.Top);
                    break;
                case "Bottom":
                    UpdateStepperText(Bottom, MarginsViewModel.Bottom);
                    break;
                case "LeftMax":
                    Left.SetMaxValue(MarginsViewModel.LeftMax);
                    break;
                case "RightMax":
                    Right.SetMaxValue(MarginsViewModel.RightMax);
                    break;
                case "TopMax":
                    Top.SetMaxValue(MarginsViewModel.TopMax);
                    break;
                case "BottomMax":
                    Bottom.SetMaxValue(MarginsViewModel.BottomMax);
                    break;
            }
        }

        /// <summary>
        /// Sets the stepper's value before SetText is called; both run on every value change that
        /// reaches the handler.
        /// </summary>
        void UpdateStepperText(MarginStepperWithLabel pStepper, float pValue)
        {
            pStepper.Stepper.SetValue(pValue);
            pStepper.Stepper.SetText();
        }
    }
}
