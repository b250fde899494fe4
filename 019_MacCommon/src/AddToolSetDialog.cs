/*
 * Collects a title for a new tool set and asks the tool chest to add a blank tool set by that
 * name. A non-empty returned message is an error and appears in a modal alert.
 */
using AppKit;
using Mirilix.Apple.Resources;

namespace Mac.Common
{
    public class AddToolSetDialog: TextInputDialog
    {
        public AddToolSetDialog(): base(Resources.StrAddToolSet)
        {
            LeadingLabel.StringValue = Resources.StrTitleColon;
        }

        protected override int LeadingLabelWidth =>  40;

        public override void OkPressed()
        {
            // The dialog closes before the add runs, so an error alert appears on its own rather
            // than over this dialog.
            Close();

            string pErrorMessage = Mac.Common.Application.AApplicationMac.Core.ToolChest.AddBlankToolSet(InputTextField.StringValue);
            if (!string.IsNullOrEmpty(pErrorMessage))
            {
                NSAlert alert = NSAlert.WithMessage(pErrorMessage, Resources.StrOk, string.Empty, string.Empty, string.Empty);
                alert.RunModal();
            }
        }
    }
}
