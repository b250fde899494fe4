/*
 * Builds the options panel for reducing a file's size. A slider with five stops picks a preset,
 * and labels show a detail text plus the current and estimated sizes, all read from a
 * ReduceFileSizeOptionsViewModel. The view model updates the labels through its PropertyChanged
 * event, while the slider writes its position back as OptionIndex, so data flows both ways through
 * that one object. Controls are built in a fixed order because each later control is laid out
 * against one created before it. Pressing OK is gated by the registration check before the view
 * model's command runs, and closing the panel detaches both event handlers.
 */
using AppKit;
using Mirilix.Apple.Resources;
using CoreGraphics;
using Mac.Common.Application;
using MacUIControls;
using PlatformCommon;
using System;
using System.ComponentModel;
using System.IO;

namespace Mac.Common
{
    public class ReduceFileSizeDialog : BBPanel
    {
        private ReduceFileSizeProgressDialog _reductionProgress;

        /// <summary>
        /// Snapshot of ViewModel.OriginalSize, taken once during setup; the property-changed
        /// handler does not refresh it.
        /// </summary>
        public long Original { get; private set; }
        /// <summary>
        /// Likewise a one-time snapshot of ViewModel.EstimatedSize; later slider moves do not
        /// update it.
        /// </summary>
        public long Estimated { get; private set; }
        public new ReduceFileSizeOptionsViewModel ViewModel { get; private set; }
        protected BBLabel DescriptionField;
        protected NSView InnerView;
        protected BBLabel MinLabel;
        protected BBLabel MaxLabel;
        protected BBLabel DetailLabel;
        protected NSSlider Slider;
        protected BBLabel CurrentSizeLabel;
        protected BBLabel EstimatedSizeLabel;



        public ReduceFileSizeDialog(ReduceFileSizeOptionsViewModel pViewModel) : base(Resources.StrFeatureReduceFileSize)
        {
            ViewModel = pViewModel;
            // Keeps the three size and detail labels in step with the view model; DialogClosed
            // removes this subscription.
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            SetupControls();            
        }
        /// <summary>
        /// Copies the changed view-model text into the matching label; property names other than
        /// Detail, Current and Estimated are ignored.
        /// </summary>
        public void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case ("Detail"):
                    DetailLabel.StringValue = ViewModel.Detail;
                    break;
                case ("Current"):
                    CurrentSizeLabel.StringValue = ViewModel.Current;
                    break;
                case ("Estimated"):
                    EstimatedSizeLabel.StringValue = ViewModel.Estimated;
                    break;
            }
        }
        private void SetOriginalAndEstimated()
        {
            Original = ViewModel.OriginalSize;
            Estimated = ViewModel.EstimatedSize;
        }
        private void SetupControls()
        {
            // Order matters: EstimatedSizeLabel must exist before CurrentSizeLabel is placed above
            // it, and InnerView must exist before anything is added to it. Each AddComponent call
            // needs the control it is anchored beneath, and SetupSection runs last because it uses
            // InnerView and CurrentSizeLabel.
            SetOriginalAndEstimated();
            SetupEstimatedSizeLabel();
            SetupCurrentSizeLabel();
            SetupInnerView();
            SetupDescription();
            SetupSlider();
            SetupMinLabel();
            SetupMaxLabel();
            SetupDetailLabel();
            SetupSection();
        }
        private void SetupCurrentSizeLabel()
        {
            CurrentSizeLabel = new BBLabel(ViewModel.Current);
            CurrentSizeLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            CurrentSizeLabel.Alignment = NSTextAlignment.Left;
            ContentView.AddSubview(CurrentSizeLabel);
            AddFullWidthConstraint(CurrentSizeLabel);
            // Stacks the current-size line directly above the estimated-size line, which
            // SetupEstimatedSizeLabel has already pinned above the buttons.
            LayoutViewAboveView(CurrentSizeLabel, EstimatedSizeLabel);
        }
        private void SetupEstimatedSizeLabel()
        {
            EstimatedSizeLabel = new BBLabel(ViewModel.Estimated);
            EstimatedSizeLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            EstimatedSizeLabel.Alignment = NSTextAlignment.Left;
            ContentView.AddSubview(EstimatedSizeLabel);
            AddFullWidthConstraint(EstimatedSizeLabel);
            LayoutViewAboveButtons(EstimatedSizeLabel);

        }
        private void SetupInnerView()
        {
            InnerView = new NSView();
            ContentView.AddSubview(InnerView);
            InnerView.TranslatesAutoresizingMaskIntoConstraints = false;
        }
        private void SetupDescription()
        {
            DescriptionField = new BBLabel(Resources.StrSettings);
            DescriptionField.TranslatesAutoresizingMaskIntoConstraints = false;
            DescriptionField.Font = NSFont.BoldSystemFontOfSize(12);
            DescriptionField.Alignment = NSTextAlignment.Center;
            // With no view above, the heading is pinned 0 points below the top of InnerView, 20
            // high, and inset 180 from each side.
            AddComponent(DescriptionField, InnerView, null, 0, 20, 180, 180);
        }
        private void SetupSlider()
        {
            Slider = new NSSlider();
            // With the default minimum of 0, a maximum of 4 and five tick marks restricted to tick
            // values, the slider can only land on the integers 0 to 4; it starts on 2.
            Slider.MaxValue = 4;
            Slider.AllowsTickMarkValuesOnly = true;
            Slider.TickMarksCount = 5;
            Slider.TranslatesAutoresizingMaskIntoConstraints = false;
            Slider.IntValue = 2;
            // Placed 20 points below the heading, 20 high, and inset 100 on both sides.
            AddComponent(Slider, InnerView, DescriptionField, 20, 20, 100, 100);
            Slider.Target = this;
            Slider.Activated += Slider_Activated;
        }
        private void Slider_Activated(object sender, EventArgs e)
        {
            // IntValue is always one of 0 to 4 because of the tick-only setting. Any Detail,
            // Current or Estimated change the view model raises in response reaches the labels
            // through ViewModel_PropertyChanged.
            ViewModel.OptionIndex = Slider.IntValue;
        }
        private void SetupMinLabel()
        {
            MinLabel = new BBLabel(Resources.StrQuality);
            MinLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            // Both end labels hang 10 points below the slider, so they share one row. This one
            // runs from 89 points in on the left to 100 short of the right edge; MaxLabel runs
            // from 329 to 20 short of the right edge.
            AddComponent(MinLabel, InnerView, Slider, 10, 20, 89, 100); 
        }
        private void SetupMaxLabel()
        {
            MaxLabel = new BBLabel(Resources.StrCompression);
            MaxLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            AddComponent(MaxLabel, InnerView, Slider, 10, 20, 329, 20);
        }
        private void SetupDetailLabel()
        {            
            DetailLabel = new BBLabel(ViewModel.Detail);
            DetailLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            DetailLabel.Alignment = NSTextAlignment.Center;
            // Anchored 20 points under MaxLabel, 40 high, and nearly full width with 10-point
            // insets.
            AddComponent(DetailLabel, InnerView, MaxLabel, 20, 40, 10, 10);
        }
        private void SetupSection()
        {
            // Outlines InnerView with no title text; it depends on TitleField and CurrentSizeLabel
            // already being in place.
            AddSectionWithOutline(InnerView, string.Empty, TitleField, 0, CurrentSizeLabel, NSTitlePosition.NoTitle);
        }
        /// <summary>
        /// Adds pComponent to pContainer and pins it with four constraints. The left edge sits
        /// pLeft in from the container's left, and the right edge pRight in from its right, hence
        /// the negated constant. The height is fixed at pHeight, and the top sits pTop below
        /// pViewAbove's bottom or, when pViewAbove is null, below the container's top. All
        /// constraints are installed on pContainer, so pViewAbove must sit inside that container's
        /// view tree.
        /// </summary>
        public static void AddComponent(NSView pComponent, NSView pContainer, NSView pViewAbove, int pTop, int pHeight, int pLeft, int pRight)
        {
            pContainer.AddSubview(pComponent);

            NSLayoutConstraint xLeftConstraint = NSLayoutConstraint.Create(pComponent, NSLayoutAttribute.Left, NSLayoutRelation.Equal, pContainer, NSLayoutAttribute.Left, 1 , pLeft);
            NSLayoutConstraint xRightConstraint = NSLayoutConstraint.Create(pComponent, NSLayoutAttribute.Right, NSLayoutRelation.Equal, pContainer, NSLayoutAttribute.Right, 1 , -pRight);
            // A multiplier of 0 cancels the container's height, leaving a constant height of
            // pHeight.
            NSLayoutConstraint xHeightConstraint = NSLayoutConstraint.Create(pComponent, NSLayoutAttribute.Height, NSLayoutRelation.Equal, pContainer, NSLayoutAttribute.Height, 0, pHeight);
            pContainer.AddConstraint(xHeightConstraint);
            
            pContainer.AddConstraints(new NSLayoutConstraint[] { xLeftConstraint, xRightConstraint });

            NSLayoutConstraint yTopConstraint;
            if (pViewAbove != null)
            {
                yTopConstraint = NSLayoutConstraint.Create(pComponent, NSLayoutAttribute.Top, NSLayoutRelation.Equal, pViewAbove, NSLayoutAttribute.Bottom, 1, pTop);
            }
            else
            {
                yTopConstraint = NSLayoutConstraint.Create(pComponent, NSLayoutAttribute.Top, NSLayoutRelation.Equal, pContainer, NSLayoutAttribute.Top, 1, pTop);
            }
            pContainer.AddConstraint(yTopConstraint);
        }
        protected override void DialogClosed()
        {
            // Both handlers are detached before the base close runs, so later view-model or slider
            // events no longer touch this panel's controls.
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            Slider.Activated -= Slider_Activated; 
            base.DialogClosed();
        }
        public override void OkPressed()
        {
            // If the registration check returns false, the command is not executed; base OkPressed
            // is not called on either path.
            if (!AApplicationMac.Core.ShowRegistration())
            {
                return;
            }
            ViewModel.OkPressedCommand.Execute(null);
        }

        /// <summary>
        /// Fixed panel width; Height below gives 320.
        /// </summary>
        protected override int Width
        {
            get
            {
                return 480;
            }
        }
        protected override int Height
        {
            get
            {
                return 320;
            }
        }
        protected override bool HasCancelButton
        {
            get
            {
                return true;
            }
        }
        protected override bool HasDefaultsButton
        {
            get
            {
                return false;
            }
        }
    }
}
