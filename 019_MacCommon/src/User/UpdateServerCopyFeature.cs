/*
 * Adds a command for project documents that runs the open project's UpdateServerCopyCommand on the
 * document's remote file path. Visible is false without a view model or document source, and for
 * revision documents and project copies. Otherwise it follows CanExecute for the same path the
 * handler passes.
 */
using Mirilix.Apple.Resources;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF.Util;
using Mac.Common.Application;
using System;

namespace Mac.Common.User
{
	public class UpdateServerCopyFeature : AProjectFileCommandFeature
	{
		public UpdateServerCopyFeature() : base("Document.DMSUpdateServerCopy", ResourcesMac.UpdateServerCopyIcon, Resources.StrUpdateServerCopy) { }

		protected override void FeatureHandler(object sender, EventArgs e)
		{
			if (ViewModel == null || DocumentSource == null) { return; }

			if(ViewModel.UpdateServerCopyCommand.CanExecute(DocumentSource.RemoteFilePath))
			{
				ViewModel.UpdateServerCopyCommand.Execute(DocumentSource.RemoteFilePath);
			}
		}

		public override bool Visible
		{
			get
			{
				if (ViewModel == null || DocumentSource == null) { return false; }
				if(IsRevisionDocument || IsProjectCopy) { return false; }

				return ViewModel.UpdateServerCopyCommand.CanExecute(DocumentSource.RemoteFilePath);
			}
			set
			{
				base.Visible = value;
			}
		}
	}
}
