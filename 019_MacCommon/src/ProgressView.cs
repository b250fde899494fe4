/*
 * ProgressView is an NSView exposed to the Objective-C runtime that adds no behaviour of its own.
 * ProgressViewController loads the ProgressView nib and, in ViewDidLoad, wires its outlets to an
 * IProgressViewModel. The indicator's DoubleValue follows Progress, the label's StringValue
 * follows DisplayText, and the cancel button runs CancelCommand under a localized title.
 */
using System;
using AppKit;
using ValviDor.ViewModel.Core.Interfaces;
using Foundation;
using Xamarin.Forms;
using Xamarin.Forms.Mac;
using Mirilix.Apple.Resources;
using PlatformCommon;

namespace Mac.Common
{
    /// <summary>
    /// Registering under this name lets the nib instantiate the class by its Objective-C class
    /// name.
    /// </summary>
    [Register("ProgressView")]
    public class ProgressView : NSView
    {
        #region Constructors

        public ProgressView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ProgressView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        #endregion

        #region Initialize

        private void Initialize()
        {
        }

        #endregion
    }

    [Register("ProgressViewController")]
    public partial class ProgressViewController : NSViewController
    {
        IProgressViewModel _viewModel;

        public ProgressViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ProgressViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Constructor with a view model
        /// </summary>
        /// <param name="pViewModel">Provide view model</param>
        public ProgressViewController(ValviDor.ViewModel.Core.Interfaces.IViewModel pViewModel)
            : base("ProgressView", NSBundle.MainBundle)
        {
            // The as-cast leaves _viewModel null when the model does not implement
            // IProgressViewModel. The handle and coder constructors never set it at all.
            _viewModel = pViewModel as IProgressViewModel;
            Initialize();
        }

        void Initialize()
        {
        }

        public override void ViewDidLoad()
        {
            // Outlets are connected once the view has loaded, so the bindings below must run here
            // and not in a constructor.
            base.ViewDidLoad();

            ProgressIndicator.SetOneWayBinding("DoubleValue", "Progress", _viewModel);
            TextLabel.SetOneWayBinding("StringValue", "DisplayText", _viewModel);
            CancelButton.Title = Resources.StrCancel;
            CancelButton.BindToCommand(_viewModel, "CancelCommand");
        }

        new public ProgressView View
        {
            get
            {
                // The cast throws unless the nib's root view is actually a ProgressView.
                return (ProgressView)base.View;
            }
        }
    }
}
