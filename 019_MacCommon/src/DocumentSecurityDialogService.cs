/*
 * Implements the Mac dialogs for document security. These cover the change-permissions dialog,
 * warnings, a password prompt, naming and deleting saved policy presets, and a suppressible
 * confirmation. Each dialog runs modally on the application's alerter or dialog classes. Results
 * come back either as return values (the password) or through caller-supplied callbacks. Preset
 * names are validated by InputCheck before the caller's duplicate check and completion apply.
 */
using System;
using Mirilix.Core.Application;
using Mirilix.PDF;
using PlatformCommon;
using Mirilix.PDF.Util;
using Mirilix.Apple.Resources;
using Mirilix.Core.Framework.DocumentView;

namespace Mac.Common
{
	public class DocumentSecurityDialogService : IDocumentSecurityDialogService
	{
		public DocumentSecurityDialogService ()
		{
		}

		public void PresentChangePermissionsDialog(Document pDocument)
		{
            // The service passes itself to the view model, so the permissions dialog can call back
            // into these same warning and preset dialogs.
            ChangePermissionsViewModel viewModel = new ChangePermissionsViewModel(pDocument, Application.AApplicationMac.Core.ChangePermissionsManager, this);
			var changePermissionsDialog = new ChangePermissionsDialog(viewModel);
			changePermissionsDialog.RunModal();
		}

        public void PresentWarning(string pMessage)
        {
            AApplicationBase.Core.ShowErrorAlert(Resources.StrWarning, pMessage);
        }

		/// <summary>
		/// Returns the empty string if the dialog does not invoke its callback before RunModal
		/// returns.
		/// </summary>
		public string PresentInputPasswordBox(string pMessage)
		{
			string password = string.Empty;
		
            var passwordDialog = new InputPasswordDialog(pMessage, (actualPassword) => {
				password = actualPassword;
			});
			passwordDialog.RunModal();
			return password;
		}

		public void PresentSavePresetName(Action<string> pCompletion, Func<string, bool> pDuplicateCheck)
		{
			// InputCheck is supplied as the name validator alongside the caller's duplicate check,
			// so both rules apply to a preset name.
			var dialog = new PresetNameInputDialog(Resources.StrSaveDocumentPolicySetting, this, pCompletion, pDuplicateCheck, InputCheck);
			dialog.RunModal();
		}

		/// <summary>
		/// Accepts a name only if it is non-empty and each character is a letter, digit, separator
		/// or one of the listed punctuation marks. For example, "Plan (A)-2" passes, while "Plan/A"
		/// fails on '/'. Each rejection shows a warning alert before returning false.
		/// </summary>
		bool InputCheck(string pString)
		{	
			if (string.IsNullOrEmpty(pString))
			{
                Mac.Common.Application.AApplicationMac.Core.Alerter.ShowErrorAlert(Resources.StrWarning, Resources.StrSettingsNameCannotBeBlank);
				return false;
			}			
						
			foreach (char c in pString)
			{
				if (!Char.IsLetterOrDigit (c) && !(Char.IsSeparator (c)))
				{
					switch (c)
					{
						case '(':
						case ')':
						case '+':
						case '-':
						case '.':
						case ':':
						case ';':
						case '=':
						case '@':
						case '[':
						case ']':
						case '_':
						case '{':
						case '|':
						case '}':
						case '!':
						case '#':
						// This break only leaves the switch, so the loop goes on to check the next
						// character.
						break;
						
						default:
                            Mac.Common.Application.AApplicationMac.Core.Alerter.ShowErrorAlert(Resources.StrWarning, Resources.StrInvalidCharactersInSaveSettingsName);
							return false;
					}
				}
			}
			
			return true;
		}

		public void PresentDeleteWarning(string pName, Action pCompletion)
		{
            // The completion runs only through the Yes path of the alert, and the preset name is
            // inserted into the localized message.
            Mac.Common.Application.AApplicationMac.Core.Alerter.PresentAlertViewYesNo(Resources.StrDeleteSettings, String.Format(Resources.StrDeleteSettingsMessage, pName), pCompletion);
		}

        public void PresentSetPolicyConfirmWithSuppression()
        {
            // The completion is empty, so only the alert itself and its suppression option have an
            // effect.
            Mac.Common.Application.AApplicationMac.Core.Alerter.PresentAlertViewOKWithSuppression(Resources.StrChangePermissions, Resources.StrChangePermissionsConfirmMessage, () => { });
        }
	}
}
