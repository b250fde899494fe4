using System.ComponentModel;
using Mirilix.Apple.Resources;
using PlatformCommon.HeaderFooter;
using MacUIControls;

namespace Mac.Common.Dialogs.HeadersFooters
{
    /// <summary>
    /// Encapsulates views and manages events related to the fit content item in header footer views. 
    /// </summary>
    public class FitContentCheckBoxView : AppKit.NSView
    {
        #region Fields

        private IFitContentViewModel _viewModel;

        private CheckmarkLabelView _fitContent;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="FitContentCheckBoxView"/> class.
        /// </summary>
        /// <param name="pViewModel">The <see cref="IFitContentViewModel"/>.</param>
        public FitContentCheckBoxView(IFitContentViewModel pViewModel)
        {
            _viewModel = pViewModel;
            // The subscription is never removed, so the view model keeps this view alive for as
            // long as the view model lives.
            _viewModel.PropertyChanged += ViewModel_PropertyChanged;

            // Writing the checkbox state back to the view model raises PropertyChanged, which
            // calls SetState with the same value, so each click makes one round trip.
            _fitContent = new CheckmarkLabelView(Resources.StrFitContentInMargins, _viewModel.FitContentInMargins, (a, b) => _viewModel.FitContentInMargins = _fitContent.State, new NativeControlFactory());
            _fitContent.TranslatesAutoresizingMaskIntoConstraints = false;
            AddSubview(_fitContent);
            // The checkbox fills this view in both height and width, so the view's size is set by
            // whoever hosts it.
            this.ApplyEqualHeightConstraint(this, _fitContent);
            this.ApplyEqualWidthConstraint(this, _fitContent);
        }

        /// <summary>Respond to properties that have changed on the view model.</summary>
        /// <param name="sender">The object that sent the event.</param>
        /// <param name="e">The arguments of the event.</param>
        public void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {

                // This matches the property name as a literal string, so renaming
                // FitContentInMargins on the view model silently stops the checkbox from updating.
                case "FitContentInMargins":
                    {
                        _fitContent.SetState(_viewModel.FitContentInMargins);
                        break;
                    }

            }
        }      
        
    }
}
