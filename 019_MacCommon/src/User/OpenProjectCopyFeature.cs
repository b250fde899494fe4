/*
 * Opens a project copy of the active document through OpenProjectCopyCommand. The command is
 * visible and enabled under the same conditions as the other project file commands: a view model
 * and source exist, the document is not a revision or a project copy, and CanExecute accepts the
 * remote path.
 */
using Mirilix.Apple.Resources;
using Mirilix.PDF.Dependencies;
using System;

namespace Mac.Common.User
{
    public class OpenProjectCopyFeature : AProjectFileCommandFeature
    {
        public OpenProjectCopyFeature() : base("Document.DMSOpenProjectCopy", string.Empty, Resources.StrOpenProjectCopy)
        {
        }

        /// <summary>
        /// The handler checks only for null state and CanExecute before running the command with
        /// the remote path.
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

            if (ViewModel.OpenProjectCopyCommand.CanExecute(DocumentSource.RemoteFilePath))
            {
                ViewModel.OpenProjectCopyCommand.Execute(DocumentSource.RemoteFilePath);
            }
        }

        /// <summary>
        /// Project copies themselves are hidden from this command by the IsProjectCopy check.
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
                
                return ViewModel.OpenProjectCopyCommand.CanExecute(DocumentSource.RemoteFilePath);
            }
            set
            {
                base.Visible = value;
            }
        }
    }
}
