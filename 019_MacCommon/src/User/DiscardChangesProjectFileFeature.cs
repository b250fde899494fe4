/*
 * Adds a command for project documents that runs the open project's discard-changes command on the
 * document's remote file path. The handler and Visible both check CanExecute with that same path.
 * Visible also hides the command for revision documents and project copies.
 */
using Mirilix.Apple.Resources;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.MacCommon.Properties;
using static Mirilix.PDF.Documents;
using Mirilix.PDF.Util;
using Mac.Common.Application;
using PlatformCommon.Localization;
using System;

namespace Mac.Common.User
{
	public class DiscardChangesProjectFileFeature : AProjectFileCommandFeature
	{
		public DiscardChangesProjectFileFeature() : base("Document.DMSDiscardChanges", ResourcesMac.EditDelete, Resources.StrDiscardChanges) {}

		protected override void FeatureHandler(object sender, EventArgs e)
		{
			if(ViewModel == null || DocumentSource == null) { return; }

			if (ViewModel.DiscardChangesCommand.CanExecute(DocumentSource.RemoteFilePath))
			{
				ViewModel.DiscardChangesCommand.Execute(DocumentSource.RemoteFilePath);
			}
		}

		public override bool Visible
		{
			get
			{
				if (ViewModel == null || DocumentSource == null) { return false; }
				if(IsRevisionDocument || IsProjectCopy) { return false; }

				return ViewModel.DiscardChangesCommand.CanExecute(DocumentSource.RemoteFilePath);
			}
			// The value is stored in the base, but the getter never reads it back, so visibility
			// is always computed.
			set
			{
				base.Visible = value;
			}
		}
	}
}
