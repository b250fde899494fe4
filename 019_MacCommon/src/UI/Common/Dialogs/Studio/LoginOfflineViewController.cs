/*
 * Controls the offline sign-in view loaded from the "LoginOfflineView" nib, whose outlets are
 * declared in the designer partial. Each constructor ends in Initialize, which loads the nib and
 * so triggers AwakeFromNib. Only when a DialogOfflineLoginViewModel was supplied does AwakeFromNib
 * fill in localized text, bind the email field and four PIN digit fields to the view model, and
 * wire the OK and Cancel buttons to its commands. It also limits each digit field to 0–9 and moves
 * the selection forward as digits are typed.
 */
using System;

using Foundation;
using AppKit;
using Mirilix.Core.Localization.Properties;
using Resources = Mirilix.Core.Localization.Properties.Resources;
using ElriLio.UIControls;
using MacUIControls;
using Mirilix.Core.Application.ViewModels.Studio;
using ValviDor.ViewModel.Core.Interfaces;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.Common.Dialogs.Studio
{
    [Register("LoginOfflineViewController")]
    public partial class LoginOfflineViewController: NSViewController
    {
        /// <summary>
        /// Null when the controller is built without a view model, or when the supplied one is not
        /// a DialogOfflineLoginViewModel. In either case AwakeFromNib leaves the nib's default
        /// content.
        /// </summary>
        private DialogOfflineLoginViewModel _viewModel;
        
        #region Constructors
        
        // Called when created from unmanaged code
        public LoginOfflineViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }
        
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public LoginOfflineViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }
        
        // Call to load from the XIB/NIB file
        public LoginOfflineViewController() : base("LoginOfflineView", NSBundle.MainBundle)
        {
            Initialize();
        }

        // Call to load from the XIB/NIB file
        public LoginOfflineViewController(IViewModel viewModel) : base("LoginOfflineView", NSBundle.MainBundle)
        {
            // The field is set before Initialize loads the nib, so AwakeFromNib already sees the
            // view model; reversing these lines would skip all the setup.
            _viewModel = viewModel as DialogOfflineLoginViewModel;
            Initialize();
        }
        
        // Shared initialization code
        void Initialize()
        {
            NSArray objects;
            // Loads the nib with this controller as owner, which connects the designer outlets.
            // The returned top-level objects are not used.
            NSBundle.MainBundle.LoadNibNamed("LoginOfflineView", this, out objects);
        }
        #endregion

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            if (_viewModel != null)
            {
                PINInstructions.StringValue = Resources.StrPINInstructions;
                Email.StringValue = Resources.StrEmailColon;
                PIN.StringValue = Resources.StrPINColon;
                PINSetupLocation.StringValue = Resources.StrPINSetupLocation;
                OkButton.Title = Resources.StrOK1;
                CancelButton.Title = Resources.StrCancel;
                // Each field pushes its text to the matching view model property on the field's
                // Changed event.
                UserEmail.SetTwoWayBinding("StringValue", "UserEmail", _viewModel, "Changed");
                PINDigit1.SetTwoWayBinding("StringValue", "PINDigit1", _viewModel, "Changed");
                PINDigit2.SetTwoWayBinding("StringValue", "PINDigit2", _viewModel, "Changed");
                PINDigit3.SetTwoWayBinding("StringValue", "PINDigit3", _viewModel, "Changed");
                PINDigit4.SetTwoWayBinding("StringValue", "PINDigit4", _viewModel, "Changed");
                // The four digit fields are editable only while the view model reports that an
                // offline PIN is required.
                PINDigit1.SetOneWayBinding("Enabled", "RequiresOfflinePIN", _viewModel);
                PINDigit2.SetOneWayBinding("Enabled", "RequiresOfflinePIN", _viewModel);
                PINDigit3.SetOneWayBinding("Enabled", "RequiresOfflinePIN", _viewModel);
                PINDigit4.SetOneWayBinding("Enabled", "RequiresOfflinePIN", _viewModel);

                // Each field gets the formatter of its own BBNumbersOnlyTextField built with range
                // 0 to 9, so only a single digit is accepted.
                PINDigit1.Formatter = new BBNumbersOnlyTextField(0, 9).Formatter;
                PINDigit2.Formatter = new BBNumbersOnlyTextField(0, 9).Formatter;
                PINDigit3.Formatter = new BBNumbersOnlyTextField(0, 9).Formatter;
                PINDigit4.Formatter = new BBNumbersOnlyTextField(0, 9).Formatter;

                // Once a digit is entered, selection moves to the next field. The fourth field has
                // no such handler, and clearing a digit does not move back.
                PINDigit1.Changed += (sender, e) => {
                    if (!String.IsNullOrEmpty(PINDigit1.StringValue))
                    {
                        PINDigit2.SelectText(new NSObject());
                    }
                };
                PINDigit2.Changed += (sender, e) => {
                    if (!String.IsNullOrEmpty(PINDigit2.StringValue))
                    {
                        PINDigit3.SelectText(new NSObject());
                    }
                };
                PINDigit3.Changed += (sender, e) => {
                    if (!String.IsNullOrEmpty(PINDigit3.StringValue))
                    {
                        PINDigit4.SelectText(new NSObject());
                    }
                };

                OkButton.BindToCommand(_viewModel, "OkCommand");
                CancelButton.BindToCommand(_viewModel, "CancelCommand");
            }
        }

        #region Properties
        /// <summary>
        /// Casts the base view to LoginOfflineView; the cast throws if the nib supplies a view of
        /// another type.
        /// </summary>
        public new LoginOfflineView View
        {
            get { return (LoginOfflineView) base.View; }
        }

        #endregion

    }
}
