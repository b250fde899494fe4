/*
 * Edit-offline command for the active project document. It is hidden when the view model or
 * document source is missing, or for revisions and project copies; otherwise it is visible
 * whenever EditOfflineCommand accepts the remote path. The handler executes that command with the
 * same path.
 */
using Mirilix.Apple.Resources;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF.Dependencies;
using System;

namespace Mac.Common.User
{
    public class EditProjectFileOfflineFeature : AProjectFileCommandFeature
    {
        public EditProjectFileOfflineFeature() : base("Document.DMSEditOffline", ResourcesMac.RogueEditIcon, Resources.StrEditOffline)
        {
        }

        /// <summary>
        /// Rechecks null state and CanExecute before executing; the revision and copy flags are
        /// tested only in Visible.
        /// </summary>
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

            if (ViewModel.EditOfflineCommand.CanExecute(DocumentSource.RemoteFilePath))
            {
                ViewModel.EditOfflineCommand.Execute(DocumentSource.RemoteFilePath);
            }
        }

        /// <summary>
        /// Every read rebuilds ViewModel and DocumentSource from the application, so the result
        /// follows whichever document is active at that moment.
        /// </summary>
        public override bool Visible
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

                return ViewModel.EditOfflineCommand.CanExecute(DocumentSource.RemoteFilePath);
            }
            set
            {
                base.Visible = value;
            }
        }
    }
}
