using System.CodeDom.Compiler;
using Foundation;

namespace Mac.Common.UI.Common.Dialogs.Studio
{
    partial class LoginOfflineViewController
    {
        [Outlet]
        ElriLio.UIControls.BBStyledButton CancelButton { get; set; }

        [Outlet]
        ElriLio.UIControls.BBStyledTextLabel Email { get; set; }

        [Outlet]
        ElriLio.UIControls.BBStyledButton OkButton { get; set; }

        [Outlet]
        ElriLio.UIControls.BBStyledTextLabel PIN { get; set; }

        [Outlet]
        ElriLio.UIControls.BBStyledTextField PINDigit1 { get; set; }

        [Outlet]
        ElriLio.UIControls.BBStyledTextField PINDigit2 { get; set; }

        [Outlet]
        ElriLio.UIControls.BBStyledTextField PINDigit3 { get; set; }

        [Outlet]
        ElriLio.UIControls.BBStyledTextField PINDigit4 { get; set; }

        [Outlet]
        ElriLio.UIControls.BBStyledTextLabel PINInstructions { get; set; }

        [Outlet]
        ElriLio.UIControls.BBStyledTextLabel PINSetupLocation { get; set; }

        [Outlet]
        ElriLio.UIControls.BBStyledTextField UserEmail { get; set; }

        void ReleaseDesignerOutlets ()
        {
            if (CancelButton != null) {
                CancelButton.Dispose ();
                CancelButton = null;
            }

            if (Email != null) {
                Email.Dispose ();
                Email = null;
            }

            if (OkButton != null) {
                OkButton.Dispose ();
                OkButton = null;
            }

            if (PIN != null) {
                PIN.Dispose ();
                PIN = null;
            }

            if (PINDigit1 != null) {
                PINDigit1.Dispose ();
                PINDigit1 = null;
            }

            if (PINDigit2 != null) {
                PINDigit2.Dispose ();
                PINDigit2 = null;
            }

            if (PINDigit3 != null) {
                PINDigit3.Dispose ();
                PINDigit3 = null;
            }

            if (PINDigit4 != null) {
                PINDigit4.Dispose ();
                PINDigit4 = null;
            }

            if (PINInstructions != null) {
                PINInstructions.Dispose ();
                PINInstructions = null;
            }

            if (PINSetupLocation != null) {
                PINSetupLocation.Dispose ();
                PINSetupLocation = null;
            }

            if (UserEmail != null) {
                UserEmail.Dispose ();
                UserEmail = null;
            }
        }
    }
}
