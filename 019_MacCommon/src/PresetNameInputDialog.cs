/*
 * Asks for a name under which to save a preset. Supplied functions decide whether the name is a
 * duplicate or valid. A duplicate asks for confirmation to overwrite, and only on confirm does it
 * complete and close. A valid new name closes and then completes. An invalid name leaves the
 * dialog open with nothing called.
 */
using System;
using Mirilix.Apple.Resources;
using AppKit;
using Mirilix.PDF;
using Mac.Common.Application;

namespace Mac.Common
{
    public class PresetNameInputDialog : TextInputDialog
    {
        #region Constructors
        public PresetNameInputDialog (string pTitle, DocumentSecurityDialogService pDialogService, Action<string> pCompletionAction, Func<string, bool> pDuplicateCheck,Func<string,bool> pCheckValidInputFunction) : base (pTitle)
        {
            Completion = pCompletionAction;
            CheckValidInputFunction = pCheckValidInputFunction;
            DuplicateCheck = pDuplicateCheck;
            DialogService = pDialogService;
        }
        #endregion
        #region Properties
        public Action<string> Completion { get; private set;}

        public Func<string,bool> CheckValidInputFunction { get; private set;}

        public Func<string,bool> DuplicateCheck { get; private set;}

        public DocumentSecurityDialogService DialogService { get; private set;}

        protected override bool HasCancelButton => true;
        #endregion

        #region Public Methods

        #region Help
        public async override void OkPressed ()
        {
            string value = InputTextField.StringValue;
            // The duplicate check runs first, so an existing name skips the validity check
            // entirely.
            if(DuplicateCheck(value))
            {
                // Completion and closing happen only inside the confirm callback; declining leaves
                // the dialog open.
                AApplicationMac.Core.Alerter.PresentConfirmationAlert (Resources.StrOverwriteSettingsMessage, () =>
                {
                    Completion (value);
                    base.OkPressed();  
                });
            }
            else if(CheckValidInputFunction(value))
            {
                // In this branch the dialog is closed before Completion runs, the reverse of the
                // overwrite branch.
                base.OkPressed ();
                if(Completion != null)
                {
                    Completion (value);
                }
            }
        }
        #endregion
        #endregion
    }
}
