/*
 * A text-entry dialog that starts with given text. On OK it can await an asynchronous check of the
 * entered string, then runs the base OK handling and passes the string to the completion callback.
 */
using System;
using System.Threading.Tasks;
using AppKit;

using Mirilix.Apple.Resources;

namespace Mac.Common
{
    /// <summary>
    /// An Input Entry dialog
    /// </summary>
    public class InputDialog : TextInputDialog
	{
        public InputDialog(String pTitle, Action<String> pCompletionAction, String pText)
			: base (pTitle)
		{
            Completion = pCompletionAction;
            InputTextField.StringValue = pText;
            // Null means OK goes straight to the base handling and the completion, with no check.
            CheckValidInputFunction = null;
		}

        public InputDialog(String pTitle, Action<String> pCompletionAction, String pText, Func<String,Task<bool>> pCheckValidInputFunction)
			: base (pTitle)
		{
            Completion = pCompletionAction;
            InputTextField.StringValue = pText;
            CheckValidInputFunction = pCheckValidInputFunction;
        }

        public Action<String> Completion { get; private set; }

        public Func<String, Task<bool>> CheckValidInputFunction { get; private set; }

        protected override bool HasCancelButton
		{
			get
			{
				return true;
			}
		}

        public async override void OkPressed()
        {
            // The text is captured before the await, so the check and the completion receive the
            // same string even if the field is edited while the check runs.
            String pString = InputTextField.StringValue;
            if (CheckValidInputFunction != null)
            {
                // Text must be verified with some extra process before we can act or close (ie login password check)
                bool pResult = await CheckValidInputFunction(pString);
                // A false result returns before the base handling and the completion, so nothing
                // else happens and the user can edit the text and press OK again.
                if (!pResult)
                {
                    return;
                }
            }

            base.OkPressed ();

            // A null completion is allowed; the base OK handling has still run by this point.
            if (Completion != null)
            {
                Completion(pString);
            }
        }
    }
}
