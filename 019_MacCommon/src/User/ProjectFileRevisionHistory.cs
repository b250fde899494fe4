/*
 * Adds a command for project documents that opens the revision history dialog for the document's
 * remote file path through the open project's view model. Unlike the discard, undo checkout and
 * update features, Visible does not exclude revision documents or project copies. It depends only
 * on a view model and a document source existing and on CanExecute accepting the path.
 */
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.MacCommon.Properties;
using Mac.Common.Application;
using System;

namespace Mac.Common.User
{
	public class ProjectFileRevisionHistory : AProjectFileCommandFeature
	{
		public ProjectFileRevisionHistory() : base("Document.DMSRevisionHistory", ResourcesMac.RevisionHistoryIcon, Mirilix.Apple.Resources.Resources.StrRevisionHistory) { }

		/// <summary>
		/// The open project's command that shows a file's revision history; null without a project.
		/// </summary>
		public System.Windows.Input.ICommand ViewRevisionHistoryCommand => ViewModel?.PresentFileRevisionHistoryDialogCommand;

		protected override void FeatureHandler(object sender, EventArgs e)
		{
			if (ViewModel == null || DocumentSource == null) { return; }

			if (ViewModel.PresentFileRevisionHistoryDialogCommand.CanExecute(DocumentSource.RemoteFilePath))
			{
				ViewModel.PresentFileRevisionHistoryDialogCommand.Execute(DocumentSource.RemoteFilePath);
			}
		}

		public override bool Visible
		{
			get
			{
				if (ViewModel == null || DocumentSource == null) { return false; }

				return ViewModel.PresentFileRevisionHistoryDialogCommand.CanExecute(DocumentSource.RemoteFilePath);
			}
			set
			{
				base.Visible = value;
			}
		}
	}
}
