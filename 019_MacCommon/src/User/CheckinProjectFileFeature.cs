using Mirilix.Apple.Resources;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF.Dependencies;

namespace Mac.Common.User
{
    /// <summary>
    /// Checks in the active project document; the click behaviour comes from the base feature.
    /// </summary>
    public class CheckinProjectFileFeature : AProjectFileCommandFeature
    {
        public CheckinProjectFileFeature() : base("Document.DMSCheckIn", ResourcesMac.CheckinFileIcon, Resources.StrCheckin)
        {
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
