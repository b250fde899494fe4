using System;
using Mirilix.PDF;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// The platform's dialogs for changing a document's security.
    /// </summary>
    public interface IDocumentSecurityDialogService
    {
        void PresentChangePermissionsDialog(Document pDocument);

        void PresentWarning(string pMessage);

        /// <summary>
        /// Asks for the password of the file pMessage names (the prompt says that file is password protected); an empty string when the user gave none.
        /// </summary>
        string PresentInputPasswordBox(string pMessage);

        /// <summary>
        /// Asks for a name to save the setting under; pDuplicateCheck tells whether a name is
        /// taken already.
        /// </summary>
        void PresentSavePresetName(Action<string> pCompletion, Func<string, bool> pDuplicateCheck);

        void PresentDeleteWarning(string pName, Action pCompletion);

        void PresentSetPolicyConfirmWithSuppression();
    }
}
