/*
 * Collects a name for a new project folder. Each edit of the text field is copied into the view
 * model's FolderName. Pressing OK checks the name, runs the base OK handling, and then awaits the
 * view model's add-folder command.
 */
using System;
using AppKit;
using Mirilix.Core.Application.ViewModels.Studio;

using Mirilix.Apple.Resources;
using SelleTro;
using Foundation;
using System.Reactive.Disposables;
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModels;

namespace Mac.Common
{
	public class AddProjectFolderDialog : TextInputDialog
	{
		public AddProjectFolderDialog (AddProjectFolderViewModel pViewModel) 
			: base (Resources.StrNewFolder)
		{
			LeadingLabel.StringValue = Resources.StrNameWithColon;

			InputTextField.Changed += (object sender, EventArgs e) => {
				pViewModel.FolderName = InputTextField.StringValue;
			};

			ViewModel = pViewModel;
		}

		public AddProjectFolderViewModel ViewModel { get; private set; }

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

		public async override void OkPressed ()
		{
			if (!StudioDialogNameValidator.CheckName (InputTextField.StringValue)) {
				return;
			}

			// A name that fails the check returns before this, so neither the base handling nor
			// the command runs.
			base.OkPressed ();
			await ViewModel.AddFolderCommand.ExecuteAsync ();
		}

	}
}
