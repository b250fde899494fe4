/*
 * Revert-changes command for the active project document, backed by RevertChangesCommand. It is
 * visible, and therefore enabled, only for a non-revision, non-copy document whose remote path the
 * command accepts. The handler runs the command with that path.
 */
using Mirilix.Apple.Resources;
using Mirilix.PDF.Dependencies;
using System;

namespace Mac.Common.User
{
    public class RevertProjectFileFeature : AProjectFileCommandFeature
    {
        public RevertProjectFileFeature() : base("Document.DMSRevertChanges", string.Empty, Resources.StrRevertChanges)
        {
        }

        /// <summary>
        /// Run-time guards cover missing view model or source and a refusing CanExecute; the
        /// revision and copy checks apply only through Visible.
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

            if (ViewModel.RevertChangesCommand.CanExecute(DocumentSource.RemoteFilePath))
            {
                ViewModel.RevertChangesCommand.Execute(DocumentSource.RemoteFilePath);
            }
        }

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
                
                return ViewModel.RevertChangesCommand.CanExecute(DocumentSource.RemoteFilePath);
            }
            set
            {
                base.Visible = value;
            }
        }
    }
}
