/*
 * Asks for a new project name. Once the text passes the shared studio name check, OK runs the base
 * handling and then hands the entered text to the callback given at construction.
 */
using System;
using AppKit;
using Mirilix.Apple.Resources;


namespace Mac.Common
{
    public class CreateProjectDialog : TextInputDialog
	{
		private Action<String> _action;
		public CreateProjectDialog (Action<String> pAction) 
			: base (Resources.StrProjectNew)
		{
			_action = pAction;

			LeadingLabel.StringValue = Resources.StrNameWithColon;
		}

		protected override int LeadingLabelWidth {
			get {
				return 80;
			}
		}

		protected override bool HasCancelButton {
			get {
				return true;
			}
		}

		public override void OkPressed ()
		{
			// A rejected name returns here, so the callback never sees it.
			if (!StudioDialogNameValidator.CheckName (InputTextField.StringValue)) {
				return;
			}

			base.OkPressed ();

			_action (InputTextField.StringValue);

        }

	}
}
