/*
 * Prompts for a new name for a project item, with the current name filled in. On OK the name must
 * pass StudioDialogNameValidator before the dialog proceeds and the callback receives it.
 */
using AppKit;
using Mirilix.Apple.Resources;
using Foundation;
using CoreGraphics;

namespace Mac.Common
{
	public class RenameProjectItemDialog : TextInputDialog
	{
		private System.Action<string> _action;

        public RenameProjectItemDialog(System.Action<string> pAction, string pCurrentValue) : base(Resources.StrRenameTitle)
        {
            _action = pAction;

            LeadingLabel.StringValue = Resources.StrNameWithColon ;
            InputTextField.StringValue = pCurrentValue;
        }

        protected override int LeadingLabelWidth
        {
            get { return 50; }
        }

        protected override bool HasCancelButton => true;

        public override void OkPressed()
	    {
            // If the name is invalid, the method returns early, so base.OkPressed is skipped and
            // the callback is never invoked.
            if (!StudioDialogNameValidator.CheckName(InputTextField.StringValue))
            {
                return;

            }

            // Unlike the check-in dialog, the base OK handling runs first and the callback runs
            // after it.
            base.OkPressed();
            _action(InputTextField.StringValue);
	    }
	}
}
