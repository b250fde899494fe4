/*
 * Check-out command for the active project document. It is shown only when a project view model
 * and a document source exist, the document is neither a revision nor a project copy, and the
 * check-out command accepts the document's remote path. Running it executes that command with the
 * same path.
 */
using Mirilix.Apple.Resources;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF.Dependencies;
using System;

namespace Mac.Common.User
{
    public class CheckoutProjectFileFeature : AProjectFileCommandFeature
    {
        public CheckoutProjectFileFeature() : base("Document.DMSCheckOut", ResourcesMac.CheckoutFileIcon, Resources.StrCheckout)
        {
        }

        /// <summary>
        /// Repeats the null and CanExecute checks at run time; the revision and copy checks apply
        /// only through Visible.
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

            if (ViewModel.CheckoutFileCommand.CanExecute(DocumentSource.RemoteFilePath))
            {
                ViewModel.CheckoutFileCommand.Execute(DocumentSource.RemoteFilePath);
            }
        }

        /// <summary>
        /// Because the base Enabled returns Visible, these checks also decide whether the command
        /// can be chosen.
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
                
                return ViewModel.CheckoutFileCommand.CanExecute(DocumentSource.RemoteFilePath);
            }
            set
            {
                base.Visible = value;
            }
        }
    }
}
