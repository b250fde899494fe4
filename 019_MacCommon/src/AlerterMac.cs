/*
 * Shows modal AppKit alerts for the application's alerter interface and turns each button press
 * into a callback, a boolean or a file-overwrite result. Each method builds an NSAlert with the
 * legacy WithMessage factory and compares the code from RunModal: the default button returns 1,
 * the alternate 0 and the other -1. The two suppression variants share state through the
 * application core's ShowAgainManager, keyed by the title with its spaces removed. Once the user
 * ticks the checkbox, later calls skip the alert and act on the stored result instead.
 */
using Mirilix.Apple.Resources;
using Mac.Common.Application;
using ValviDor.Model.Core.Interfaces;
using ValviDor.Model.Core.Structs;
using Mirilix.Types.Core.Enums;
using AppKit;
using Foundation;
using System;
using System.Diagnostics.CodeAnalysis;
using ObjCRuntime;
using Mirilix.Framework;

namespace Mac.Common
{
	[SuppressMessage("ReSharper", "CheckNamespace")]
    public class AlerterMac : IAlerter
	{
		public AlerterMac()
		{

		}
        
        /// <summary>
        /// Runs the action only when Yes, the default button, is pressed, because
        /// NSModalResponse.OK has the same value, 1, as the default-button return; No returns 0 and
        /// does nothing.
        /// </summary>
        public void PresentAlertViewYesNo(string pTitle, string pMessage, Action pCompletionAction)
		{
            var alert = NSAlert.WithMessage(pTitle, Resources.Yes, Resources.No, null, pMessage);
            var modalResult = alert.RunModal();

			if (modalResult == (nint)(int)NSModalResponse.OK)
			{
				pCompletionAction.Invoke();
			}
		}

        public void PresentAlertViewYesNoWithSuppression(string pTitle, string pMessage, Action pCompletionAction)
        {
            // The key strips only spaces, so "Delete Page" becomes "DeletePage", and titles that
            // differ only in spacing share one stored choice.
            var id = pTitle.Replace(" ", string.Empty);
            if (AApplicationMac.Core.ShowAgainManager.ShowAgain(id))
            {
                var alert = NSAlert.WithMessage(pTitle, Resources.Yes, Resources.No, null, pMessage);
                alert.ShowsSuppressionButton = true;
                alert.SuppressionButton.Font = NSFont.MessageFontOfSize(11.5f);
                var modalResult = alert.RunModal();
                var dialogResult = DialogResult.None;

	            // Yes, the default button, gives 1 and No, the alternate, gives 0; any other code
	            // leaves None, and None is what gets stored if suppression is ticked.
	            if (modalResult == (nint)(1))
	            {
		            dialogResult = DialogResult.Yes;
	            }
	            else if (modalResult == 0)
	            {
		            dialogResult = DialogResult.No;
	            }

	            // The remembered result is the button pressed along with the tick, so ticking it
	            // and pressing No makes every later call skip the action silently.
	            if (alert != null && alert.SuppressionButton.State == NSCellStateValue.On)
                {
                    AApplicationMac.Core.ShowAgainManager.SetShowAgain(id, false, dialogResult);
                }

                if (dialogResult == DialogResult.Yes)
                {
                    pCompletionAction();
                }
            }
            else
            {
                // When suppressed, the stored choice is replayed and the action runs only if that
                // choice was Yes.
                if(AApplicationMac.Core.ShowAgainManager.GetShowAgainDialogResult(id) == DialogResult.Yes)
                    pCompletionAction.Invoke();
            }
        }

		// User only has the ability to hit the okay button in this dialog
        public void PresentAlertViewOKWithSuppression(string pTitle, string pMessage, Action pCompletionAction)
        {
            var id = pTitle.Replace(" ", string.Empty);
            if (AApplicationMac.Core.ShowAgainManager.ShowAgain(id))
            {
                // Only a default button exists, so only a code of 1 maps to OK.
                var alert = NSAlert.WithMessage(pTitle, Resources.Okay, null, null, pMessage);
                alert.ShowsSuppressionButton = true;
                alert.SuppressionButton.Font = NSFont.MessageFontOfSize(11.5f);
                var modalResult = alert.RunModal();
	            var dialogResult = DialogResult.None;

	            if (modalResult == (nint)(1))
	            {
		            dialogResult = DialogResult.OK;
	            }

	            if (alert != null && alert.SuppressionButton.State == NSCellStateValue.On)
                {
                    AApplicationMac.Core.ShowAgainManager.SetShowAgain(id, false, dialogResult);
                }

                if (dialogResult == DialogResult.OK)
                {
                    pCompletionAction();
                }
            }
            else
            {
                // Unlike the Yes/No variant, a suppressed OK dialog runs the action without
                // checking the stored result.
                pCompletionAction.Invoke();
            }
        }

        public FileOverwriteDialogResult PresentAlertViewForFileOverwrite(string pTitle, string pMessage)
        {
            var dialogResult = new FileOverwriteDialogResult { OverwriteOption = FileOverwriteEnum.Cancel, ApplyToAll = false };
            var alert = NSAlert.WithMessage(pTitle, Resources.StrReplace, Resources.StrStop, Resources.KeepBothFilesButton, pMessage);
            alert.ShowsSuppressionButton = true;
            alert.SuppressionButton.Font = NSFont.MessageFontOfSize(11.5f);
            // The suppression checkbox is reused as the Apply to all option by retitling it, and
            // its state is read whichever button closes the alert, including Stop.
            alert.SuppressionButton.Title = Resources.StrApplyToAll;
            var modalResult = alert.RunModal();

            if (alert != null && alert.SuppressionButton.State == NSCellStateValue.On)
            {
                dialogResult.ApplyToAll = true;
            }

            // Codes 1, -1 and 0 (the Replace, Keep Both and Stop buttons) are mapped to Replace,
            // KeepBoth and Cancel; any other code keeps the Cancel default. ApplyToAll comes only
            // from the checkbox.
            switch ((long)modalResult)
            {
                case 1:
                    dialogResult.OverwriteOption = FileOverwriteEnum.Replace;
                    break;
                case -1:
                    dialogResult.OverwriteOption = FileOverwriteEnum.KeepBoth;
                    break;
                case 0:
                    dialogResult.OverwriteOption = FileOverwriteEnum.Cancel;
                    break;
            }

            return dialogResult;
        }

        public void ShowErrorAlert(string pTitle, string pMessage)
        {
            // Single-button alert in warning style; the result is ignored, so the call only blocks
            // until the alert is dismissed.
            var alert = NSAlert.WithMessage(pTitle, Resources.StrOk, null, null, pMessage);
            alert.AlertStyle = NSAlertStyle.Warning;
            alert.RunModal();
        }

        /// <summary>
        /// The caller chooses the title of the only button, and the return code is discarded.
        /// </summary>
        public void PresentAlertView(string pTitle, string pMessage, string pOkButtonTitle)
        {
            var alert = NSAlert.WithMessage(pTitle,
                                          pOkButtonTitle,
                                          null,
                                          null,
                                          pMessage);

            alert.RunModal();
        }

        public void PresentConfirmationAlert(string pMessage, Action pYesAction)
        {
            // Delegates to the bool overload and runs the action only when it returns true.
            if (PresentConfirmationAlert(pMessage))
            {
                pYesAction.Invoke();
            }
        }

	    public bool PresentConfirmationAlert(string pMessage)
		{
            var alert = NSAlert.WithMessage(Resources.StrWarning,
                                            Resources.StrOk,
                                            Resources.Cancel,
											null, 
											pMessage);

            var modalResult = alert.RunModal();

            // True only for OK, the default button (1); Cancel is the alternate button and returns
            // 0.
            return modalResult == (nint)(int)NSModalResponse.OK;
		}
    }
}
