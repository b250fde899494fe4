using AppKit;
using Mirilix.PDF.JavaScript;
using Foundation;
using PlatformCommon;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Mac.Common
{
    /// <summary>
    /// Displays Mac alerts instead of flex alerts in MacCommon
    /// </summary>
    public class AlertPresenterMac : NSObject, IAlertPresenter
    {
        public AlertPresenterMac()
        {

        }

        #region IAlertPresenter

        public int PresentBlockingJavascriptAlert(string pTitle, string pMessage, AlertButtonTypeEnum pButtonType)
        {
            // Blocks the calling thread until the user presses a button.
            NSAlert alert = SetUpAlert(pTitle, pMessage, pButtonType);
            int buttonReturned = -1;

            // RunModal returns 1000 + zero-based buttons from right to left (i.e first button created on right returns 1000)
            // All the magic numbers are due to needing to map the mac return value to what the coder expects in C#
            // Righthand button is always primary
            int alertVal = (int)alert.RunModal() % 1000;
            NSButton x = alert.Buttons[alertVal];

            // Answers are matched by button title, so these strings must stay the same as those in
            // SetUpAlert.
            switch (x.Title)
            {
                case "OK":
                // Any unknown title reads as OK (1).
                default:
                    buttonReturned = 1;
                    break;
                case "Cancel":
                    buttonReturned = 2;
                    break;
                case "No":
                    buttonReturned = 3;
                    break;
                case "Yes":
                    buttonReturned = 4;
                    break;
            }
            return buttonReturned;
        }

        private NSAlert SetUpAlert(string pTitle, string pMessage, AlertButtonTypeEnum pButtonType)
        {
            // Button titles are requested by Javascript Dev, this function assumes they should stay capitalized as shown but this is easily changed
            string primaryButton;
            string secondaryButton = null;
            string tertiaryButton = null;

            switch (pButtonType)
            {
                case AlertButtonTypeEnum.Ok:
                default:
                    primaryButton = "OK";
                    break;
                case AlertButtonTypeEnum.OkCancel:
                    // Cancel comes first to make it the default, so pressing Return does not
                    // confirm.
                    primaryButton = "Cancel";
                    secondaryButton = "OK";
                    break;
                case AlertButtonTypeEnum.YesNo:
                    primaryButton = "No";
                    secondaryButton = "Yes";
                    break;
                case AlertButtonTypeEnum.YesNoCancel:
                    primaryButton = "Cancel";
                    secondaryButton = "Yes";
                    tertiaryButton = "No";
                    break;
            }

            NSAlert alert = new NSAlert()
            {
                InformativeText = pMessage,
                MessageText = pTitle,
            };
            alert.AddButton(primaryButton);
            if (!string.IsNullOrEmpty(tertiaryButton))
            {
                // Tertiary goes before secondary, giving Yes, No, Cancel from left to right.
                alert.AddButton(tertiaryButton);
            }
            if (!string.IsNullOrEmpty(secondaryButton))
            {
                alert.AddButton(secondaryButton);
            }
            return alert;
        }

        #endregion
    }
}
