/*
 * Edits four summary margins with labelled steppers laid out in a 2×2 grid, and keeps the view
 * model in step with both typed text and stepper clicks. Typed values reach the view model when a
 * field's completion action fires or when the panel gets a mouse-down. A stepper click copies all
 * four stepper values at once. OK goes through the mouse-down path so that text still being typed
 * is committed, then writes the preferences and lets the base panel finish.
 */
using AppKit;
using Mirilix.Apple.Resources;
using Foundation;
using MacUIControls;
using PlatformCommon;
using System.Collections.Generic;

namespace Mac.Common
{
    public class SummaryMarginsDialog : BBPanel
    {
        #region Constructors

        public SummaryMarginsDialog(string pTitle, SummaryMarginsViewModel pViewModel)
            : base(pTitle)
        {
            ViewModel = pViewModel;
            SetupControls(pTitle);
        }
        #endregion

        #region Public Properties

        public SummaryMarginsViewModel ViewModel
        {
            get;
            set;
        }

        public MarginStepperWithLabel Top
        {
            get;
            set;
        }

        public MarginStepperWithLabel Left
        {
            get;
            set;
        }

        public MarginStepperWithLabel Bottom
        {
            get;
            set;
        }

        public MarginStepperWithLabel Right
        {
            get;
            set;
        }
        #endregion
        #region Event Handlers

        public override void OkPressed()
        {
            // A new event is routed through MouseDown, which ends editing on all four fields
            // before WritePreferences reads the view model.
            MouseDown(new NSEvent());
            ViewModel.WritePreferences();
            base.OkPressed();
        }

        public override void MouseDown(NSEvent e)
        {
            // Each call finishes its own field's edit and stores the resulting value as a float in
            // the view model.
            TopStepperEditingEnded();
            LeftStepperEditingEnded();
            BottomStepperEditingEnded();
            RightStepperEditingEnded();
            base.MouseDown(e);
        }

        #endregion

        #region private properties

        protected override int Width
        {
            get
            {
                return 320;
            }
        }

        protected override int Height
        {
            get
            {
                return 175;
            }
        }

        protected override bool HasCancelButton
        {
            get { return true; }
        }

        #endregion

        #region setup

        private void SetupControls(string pTitle)
        {
            // Each field's completion action handles typed input for that one margin, while each
            // stepper action copies every margin.
            Top = new MarginStepperWithLabel(Resources.StrTop, 8.5, ViewModel.Top, "F2", 0.1, "in", 70);
            Top.Stepper.TextField.CompletionAction = TopStepperEditingEnded;
            Top.Stepper.StepperActivatedAction = () => StepperControlChanged();
            Left = new MarginStepperWithLabel(Resources.StrLeft, 8.0, ViewModel.Left, "F2", 0.1, "in", 70);
            Left.Stepper.TextField.CompletionAction = LeftStepperEditingEnded;
            Left.Stepper.StepperActivatedAction = () => StepperControlChanged();
            Bottom = new MarginStepperWithLabel(Resources.StrBottom, 5.5, ViewModel.Bottom, "F2", 0.1, "in", 70);
            Bottom.Stepper.TextField.CompletionAction = BottomStepperEditingEnded;
            Bottom.Stepper.StepperActivatedAction = () => StepperControlChanged();
            Right = new MarginStepperWithLabel(Resources.StrRight, 8.0, ViewModel.Right, "F2", 0.1, "in", 70);
            Right.Stepper.TextField.CompletionAction = RightStepperEditingEnded;
            Right.Stepper.StepperActivatedAction = () => StepperControlChanged();

            ContentView.AddSubview(Top);
            ContentView.AddSubview(Left);
            ContentView.AddSubview(Bottom);
            ContentView.AddSubview(Right);


            int margin100 = 150;
            int margin200 = 300;
            int margin30 = 45;
            int margin40 = 90;

            // Every stepper gets the same width: the stepper length plus the widest of the four
            // label texts, so all four are equally wide.
            int labelWidth = Top.StepperLength + TextRenderingUtilities.MeasureMaximumTextWidth(new List<string>() { Resources.StrTop, Resources.StrLeft, Resources.StrRight, Resources.StrBottom }, false);

            // Top (45 from the top) and Left (90) have right edges 150 points from the left;
            // Bottom (45) and Right (90) have right edges at 300, which gives two columns.
            AddStepper(Top, labelWidth, Top.Height, margin30, margin100);
            AddStepper(Left, labelWidth, Top.Height, margin40, margin100);
            AddStepper(Bottom, labelWidth, Top.Height, margin30, margin200);
            AddStepper(Right, labelWidth, Top.Height, margin40, margin200);

        }

        private void AddStepper(NSView pView, int pWidth, int pHeight, int pTop, int pDistanceFromLeft)
        {
            ConstraintUtilities.SetComponentWidth(ContentView, pView, pWidth);
            ConstraintUtilities.SetComponentHeight(ContentView, pView, pHeight);
            ConstraintUtilities.SetPositionFromTop(ContentView, pView, pTop);
            RightJustify(pView, pDistanceFromLeft);
        }

        private void RightJustify(NSView pView, int pDistanceFromLeft)
        {
            // Pins the view's right edge to ContentView's left edge plus the offset; for example,
            // 1 × left + 150 puts it 150 points in.
            NSLayoutConstraint constraint = NSLayoutConstraint.Create(pView, NSLayoutAttribute.Right, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Left, 1, pDistanceFromLeft);
            ContentView.AddConstraint(constraint);
        }

        #endregion

        #region Private Methods

        private void TopStepperEditingEnded()
        {
            double top;
            // EditingEnded returns the field's value through the out parameter, and the double is
            // narrowed to float for the view model.
            Top.Stepper.EditingEnded(out top);
            ViewModel.Top = (float) top;
        }

        private void LeftStepperEditingEnded()
        {
            double left;
            Left.Stepper.EditingEnded(out left);
            ViewModel.Left = (float) left;
        }

        private void RightStepperEditingEnded()
        {
            double right;
            Right.Stepper.EditingEnded(out right);
            ViewModel.Right = (float) right;
        }

        private void BottomStepperEditingEnded()
        {
            double bottom;
            Bottom.Stepper.EditingEnded(out bottom);
            ViewModel.Bottom = (float) bottom;
        }

        private void StepperControlChanged()
        {
            // Reads the raw stepper values rather than the text fields, and sets all four margins
            // even when only one stepper moved.
            ViewModel.Left = (float) Left.Stepper.Stepper.DoubleValue;
            ViewModel.Top = (float) Top.Stepper.Stepper.DoubleValue;
            ViewModel.Right = (float) Right.Stepper.Stepper.DoubleValue;
            ViewModel.Bottom = (float) Bottom.Stepper.Stepper.DoubleValue;
        }
        #endregion
    }
}
