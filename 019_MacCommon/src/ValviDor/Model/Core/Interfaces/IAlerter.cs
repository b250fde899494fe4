using System;
using ValviDor.Model.Core.Structs;

namespace ValviDor.Model.Core.Interfaces
{
	/// <summary>
	/// Alerts shown to the user: messages, yes/no and confirmation questions (some with a "don't
	/// show again" choice) and the file-overwrite question.
	/// </summary>
	public interface IAlerter
	{
		/// <summary>
		/// Runs the action when the user answers Yes.
		/// </summary>
		void PresentAlertViewYesNo(string pTitle, string pMessage, Action pCompletionAction);

		void PresentAlertViewYesNoWithSuppression(string pTitle, string pMessage, Action pCompletionAction);

		void PresentAlertViewOKWithSuppression(string pTitle, string pMessage, Action pCompletionAction);

		FileOverwriteDialogResult PresentAlertViewForFileOverwrite(string pTitle, string pMessage);

		void ShowErrorAlert(string pTitle, string pMessage);

		void PresentAlertView(string pTitle, string pMessage, string pOkButtonTitle);

		void PresentConfirmationAlert(string pMessage, Action pYesAction);

		/// <summary>
		/// True when the user confirmed.
		/// </summary>
		bool PresentConfirmationAlert(string pMessage);
	}
}
