/*
 * Adds a document command that opens the replace-file dialog for the current document's remote
 * path. It does nothing without a view model or document source. It is hidden for revision
 * documents and project copies.
 */
using System;
using Mirilix.Core.Localization;
using Mirilix.PDF.Framework;
using Mirilix.PDF.Framework.User;
using ValviDor.ViewModel.Core.Interfaces;

namespace Mac.Common
{
    /// <summary>
    /// Feature for replacing a project file.
    /// </summary>
    public class ProjectFileReplaceFileFeature : User.AProjectFileCommandFeature
    {
        public ProjectFileReplaceFileFeature() : 
            base("Document.DMSReplaceFile", new ThemedIcon(String.Empty), CoreLocBind.Strings.StrReplaceFile)
        {
        }

        protected override void FeatureHandler(object sender, EventArgs e)
        {
            if (ViewModel == null)
            {
                return;
            }

            if (DocumentSource == null)
            {
                return;
            }

            // Visible runs the same CanExecute check, so the command only shows when the dialog
            // can open.
            if (ViewModel.PresentReplaceFileDialogCommand.CanExecute(DocumentSource.RemoteFilePath))
            {
                ViewModel.PresentReplaceFileDialogCommand.Execute(DocumentSource.RemoteFilePath);
            }
        }

        public override Boolean Visible
        {
            get
            {
                if (ViewModel == null)
                {
                    return false;
                }

                if (DocumentSource == null)
                {
                    return false;
                }

                if (IsRevisionDocument)
                {
                    return false;
                }

                if (IsProjectCopy)
                {
                    return false;
                }

                return ViewModel.PresentReplaceFileDialogCommand.CanExecute(DocumentSource.RemoteFilePath);
            }
            // The getter recomputes visibility each time and never reads base.Visible.
            set { base.Visible = value; }
        }
    }
}
