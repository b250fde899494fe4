/*
 * Controls the dialog that asks for a four-digit offline PIN. Every constructor loads the
 * CreateOfflinePINView nib with this controller as its owner, which fills the outlets that
 * AwakeFromNib then wires. When a DialogCreateOfflinePINViewModel was supplied, the labels get
 * localized text and each digit field is two-way bound to the view-model property of the same
 * name. Focus moves forward as digits are typed, and the two buttons run the view model's OK and
 * Cancel commands. Without that view model the outlets are left unwired.
 */
using System;
using AppKit;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Localization.Properties;
using Resources = Mirilix.Core.Localization.Properties.Resources;
using ElriLio.UIControls;
using MacUIControls;
using ValviDor.ViewModel.Core.Interfaces;
using Foundation;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.Common.Dialogs.Studio
{
    [Register("CreateOfflinePINViewController")]
    public class CreateOfflinePINViewController : NSViewController
    {
        /// <summary>
        /// Only the IViewModel constructor sets this. It stays null when another constructor is
        /// used or the passed object is not a DialogCreateOfflinePINViewModel, because the "as"
        /// cast yields null instead of throwing; AwakeFromNib then skips all setup.
        /// </summary>
        DialogCreateOfflinePINViewModel _viewModel;

        /// <summary>
        /// Hides the base View with a typed cast, which throws InvalidCastException if the loaded
        /// root view is of another type.
        /// </summary>
        public new CreateOfflinePINView View
        {
            get { return (CreateOfflinePINView)base.View; }
        }

        #region Outlets

        [Outlet]
        DynamicStackView ButtonPanel { get; set; }

        [Outlet]
        BBStyledButton CancelButton { get; set; }

        [Outlet]
        BBStyledButton OkButton { get; set; }

        [Outlet]
        BBStyledTextLabel PIN { get; set; }

        [Outlet]
        BBStyledTextField PINDigit1 { get; set; }

        [Outlet]
        BBStyledTextField PINDigit2 { get; set; }

        [Outlet]
        BBStyledTextField PINDigit3 { get; set; }

        [Outlet]
        BBStyledTextField PINDigit4 { get; set; }

        [Outlet]
        BBStyledTextLabel SetupPINText { get; set; }

        #endregion

        #region Constructors

        public CreateOfflinePINViewController (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        [Export ("initWithCoder:")]
        public CreateOfflinePINViewController (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        public CreateOfflinePINViewController () : base ("CreateOfflinePINView", NSBundle.MainBundle)
        {
            Initialize ();
        }

        public CreateOfflinePINViewController (IViewModel viewModel) : base ("CreateOfflinePINView", NSBundle.MainBundle)
        {
            _viewModel = viewModel as DialogCreateOfflinePINViewModel;

            Initialize ();
        }

        void Initialize ()
        {
            // The empty array is replaced through the out parameter. Loading with this controller
            // as owner is what connects the outlets declared above.
            NSArray arr = new NSArray();
            NSBundle.MainBundle.LoadNibNamed("CreateOfflinePINView", this, out arr);
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Without a view model there is nothing to bind, so labels, formatters, focus handlers
            // and commands are all left untouched.
            if (_viewModel != null)
            {
                SetupPINText.StringValue = Resources.StrDoYouWantToSetUpPIN;
                PIN.StringValue = Resources.StrPINColon;
                OkButton.Title = Resources.StrSetUpPIN;
                CancelButton.Title = Resources.StrSkipForNow;

                // Each digit field is bound two-way to the matching PINDigit property, with
                // "Changed" as the update event.
                PINDigit1.SetTwoWayBinding("StringValue", "PINDigit1", _viewModel, "Changed");
                PINDigit2.SetTwoWayBinding("StringValue", "PINDigit2", _viewModel, "Changed");
                PINDigit3.SetTwoWayBinding("StringValue", "PINDigit3", _viewModel, "Changed");
                PINDigit4.SetTwoWayBinding("StringValue", "PINDigit4", _viewModel, "Changed");
                // Cancel ("skip for now") is hidden whenever RequirePIN is true, so skipping is
                // not offered when a PIN is mandatory.
                CancelButton.SetOneWayBinding("Hidden", "RequirePIN", _viewModel);

                // RequirePIN is read only once here, so a later change does not restore the
                // panel's left-to-right order, even though the Cancel binding above does follow
                // it.
                if (_viewModel.RequirePIN)
                {
                    ButtonPanel.UserInterfaceLayoutDirection = NSUserInterfaceLayoutDirection.RightToLeft;
                }

                // Each field gets its own formatter, taken from a fresh numbers-only control built
                // with the range 0 to 9.
                PINDigit1.Formatter = new BBNumbersOnlyTextField(0, 9).Formatter;
                PINDigit2.Formatter = new BBNumbersOnlyTextField(0, 9).Formatter;
                PINDigit3.Formatter = new BBNumbersOnlyTextField(0, 9).Formatter;
                PINDigit4.Formatter = new BBNumbersOnlyTextField(0, 9).Formatter;

                // Auto-advance: typing into the first field selects the second. Clearing a field
                // leaves focus where it is, and the fourth field has no handler, so focus stays
                // there after the last digit.
                PINDigit1.Changed += (sender, e) =>
                {
                    if (!string.IsNullOrEmpty((PINDigit1.StringValue)))
                    {
                        PINDigit2.SelectText(new NSObject());
                    }
                    return;
                };

                PINDigit2.Changed += (sender, e) =>
                {
                    if (!string.IsNullOrEmpty((PINDigit2.StringValue)))
                    {
                        PINDigit3.SelectText(new NSObject());
                    }
                    return;
                };

                PINDigit3.Changed += (sender, e) =>
                {
                    if (!string.IsNullOrEmpty((PINDigit3.StringValue)))
                    {
                        PINDigit4.SelectText(new NSObject());
                    }
                    return;
                };

                // Clicks are routed to the view model's OkCommand and CancelCommand.
                OkButton.BindToCommand(_viewModel, "OkCommand");
                CancelButton.BindToCommand(_viewModel, "CancelCommand");
            }
        }

        #endregion

        /// <summary>
        /// Disposes every non-null outlet and sets it to null, so a second call does nothing.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            if (ButtonPanel != null)
            {
                ButtonPanel.Dispose ();
                ButtonPanel = null;
            }

            if (CancelButton != null)
            {
                CancelButton.Dispose ();
                CancelButton = null;
            }

            if (OkButton != null)
            {
                OkButton.Dispose ();
                OkButton = null;
            }

            if (PIN != null)
            {
                PIN.Dispose ();
                PIN = null;
            }

            if (PINDigit1 != null)
            {
                PINDigit1.Dispose ();
                PINDigit1 = null;
            }

            if (PINDigit2 != null)
            {
                PINDigit2.Dispose ();
                PINDigit2 = null;
            }

            if (PINDigit3 != null)
            {
                PINDigit3.Dispose ();
                PINDigit3 = null;
            }

            if (PINDigit4 != null)
            {
                PINDigit4.Dispose ();
                PINDigit4 = null;
            }

            if (SetupPINText != null)
            {
                SetupPINText.Dispose ();
                SetupPINText = null;
            }
        }
    }
}
