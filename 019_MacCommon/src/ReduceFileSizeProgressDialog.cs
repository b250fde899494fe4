/*
 * Shows a progress panel for a size reduction whose close button is disabled. A type label and a
 * 0-to-1 progress bar follow the IReduceFileSizeProgressViewModel through its PropertyChanged
 * events. Cancel runs the view model's cancel command before the base cancel handling. The Success
 * flag is copied from the view model at construction, on every Success change and again when the
 * panel closes, so callers can read the final outcome afterwards.
 */
using AppKit;
using Mirilix.Apple.Resources;
using MacUIControls;
using PlatformCommon;
using System;
using System.ComponentModel;

namespace Mac.Common
{
    public class ReduceFileSizeProgressDialog : BBPanel
    {
        private bool _success;
        private NSProgressIndicator ProgressBar;
        private BBLabel Type;
        public new IReduceFileSizeProgressViewModel ViewModel
        { 
            get
            {
                return _viewModel;
            }
        }
        private IReduceFileSizeProgressViewModel _viewModel;        
        
        public ReduceFileSizeProgressDialog(IReduceFileSizeProgressViewModel pViewModel) : base(pViewModel.Title)
        {
            _viewModel = pViewModel;            
            _success = ViewModel.Success;
            SetupElements();
            // Subscribed only after SetupElements, so the handler's writes to ProgressBar and Type
            // find the controls already created.
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
        }        
        /// <summary>
        /// Routes Progress, Success and Type changes to the bar, the cached flag and the label;
        /// other names are ignored.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case ("Progress"):                    
                    ProgressBar.DoubleValue = ViewModel.Progress;
                    break;
                case ("Success"):
                    Success = ViewModel.Success;
                    break;
                case ("Type"):
                    Type.StringValue = ViewModel.Type;
                    break;
            }
        }
        protected override void DialogClosed()
        {            
            base.DialogClosed();
            // Read again after the base close, so Success holds the view model's final value even
            // if no Success change was raised.
            Success = ViewModel.Success;
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;            
        }
        public override void CancelPressed()
        {
            // The cancel command runs before the base cancel handling.
            ViewModel.CancelPressedCommand.Execute(null);
            base.CancelPressed();
        }

        private void SetupElements()
        {            
            // With the window's close button disabled, the Cancel button is the user's way out of
            // the panel.
            StandardWindowButton(NSWindowButton.CloseButton).Enabled = false;
            SetupTypeLabel();
            SetupProgressBar();
        }
        private void SetupTypeLabel()
        {
            Type = new BBLabel(ViewModel.Type);
            Type.TranslatesAutoresizingMaskIntoConstraints = false;
            Type.Alignment = NSTextAlignment.Left;
            ContentView.AddSubview(Type);
            AddFullWidthConstraint(Type);
            LayoutViewAboveButtons(Type);
        }        
        private void SetupProgressBar()
        {
            ProgressBar = new NSProgressIndicator();
            ProgressBar.TranslatesAutoresizingMaskIntoConstraints = false;            
            ProgressBar.MinValue = 0;
            // The bar spans 0 to 1, so ViewModel.Progress is shown as a fraction: 0.25 fills a
            // quarter.
            ProgressBar.MaxValue = 1;
            ProgressBar.DoubleValue = 0;
            ProgressBar.Indeterminate = false;
            // Placed 17 points below the type label, 20 high, 20 in from the left and 140 short of
            // the content view's right edge.
            ReduceFileSizeDialog.AddComponent(ProgressBar, this.ContentView, Type,  17, 20, 20, 140);
        }
        public ReduceFileSizeDialogService DialogServiceMac { get; set; }
        public bool Success
        {
            get
            {
                return _success;
            }
            set
            {
                _success = value;
            }
        }
        protected override bool HasOkButton
        {
            get
            {
                return false;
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
        protected override int Width
        {
            get
            {
                return 400;
            }
        }
        protected override int Height
        {
            get
            {
                return 95;
            }
        }
    }
}
