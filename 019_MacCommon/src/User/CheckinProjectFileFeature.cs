using Mirilix.Apple.Resources;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF.Dependencies;
using System;

namespace Mac.Common.User
{
    /// <summary>
    /// Checks in the active project document; shown only when the project view model allows it.
    /// </summary>
    public class CheckinProjectFileFeature : AProjectFileCommandFeature
    {
        public CheckinProjectFileFeature() : base("Document.DMSCheckIn", ResourcesMac.CheckinFileIcon, Resources.StrCheckin)
        {
        }

        protected override void FeatureHandler(object sender, EventArgs e)
        {
            // Visible is rechecked because the command's state can change after the menu was built.
            if (Visible)
            {
                ViewModel.CheckinFileCommand.Execute(DocumentSource.RemoteFilePath);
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

                // Revisions and project copies never offer check-in; otherwise the command
                // decides.
                if (IsRevisionDocument)
                {
                    return false;
                }

                if (IsProjectCopy)
                {
                    return false;
                }
                
                return ViewModel.CheckinFileCommand.CanExecute(DocumentSource.RemoteFilePath);
            }
            set
            {
                base.Visible = value;
            }
        }
    }
}
