/*
 * Adds a command for project documents that undoes the checkout of the document's remote file
 * through the open project's view model. The handler runs the command only when CanExecute accepts
 * the path. Visible makes the same check after hiding the command when there is no view model, no
 * document source, a revision document or a project copy.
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
	public class UndoCheckoutFeature : AProjectFileCommandFeature
	{
		public UndoCheckoutFeature() : base("Document.DMSUndoCheckOut", ResourcesMac.UndoCheckoutIcon, Mirilix.Apple.Resources.Resources.UndoCheckOut) { }

		protected override void FeatureHandler(object sender, EventArgs e)
		{
			if (ViewModel == null || DocumentSource == null) { return; }

			if (ViewModel.UndoCheckoutFileCommand.CanExecute(DocumentSource.RemoteFilePath))
			{
				ViewModel.UndoCheckoutFileCommand.Execute(DocumentSource.RemoteFilePath);
			}
		}

		public override bool Visible
		{
			get
			{
				if (ViewModel == null || DocumentSource == null) { return false; }
				if (IsRevisionDocument || IsProjectCopy) { return false; }

				return ViewModel.UndoCheckoutFileCommand.CanExecute(DocumentSource.RemoteFilePath);
			}
			set
			{
				base.Visible = value;
			}
		}
	}
}
