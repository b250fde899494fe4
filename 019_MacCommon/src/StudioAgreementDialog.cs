/*
 * Agreement dialog whose Accept and Decline buttons reach these overrides through the exported
 * Objective-C selectors.
 */
using System;
using System.Threading.Tasks;
using Mirilix.Core.Application;
using Foundation;
using AppKit;
using Mirilix.Apple.Resources;

namespace Mac.Common
{
    public class StudioAgreementDialog : AgreementDialog
    {
        public StudioAgreementDialog(StudioAgreementViewModel pViewModel, string pPathToAgreement, Func<Task> pCallback)
                    : base(Resources.StrAgreement, pPathToAgreement, (pCallback))
        {
            ViewModel = pViewModel;
        }

        public StudioAgreementViewModel ViewModel { get; private set; }

        [Export("Accept")]
        public override async void AcceptAgreement()
        {
            // The dialog closes first, then the view model's accepted command runs with the
            // callback held by the base dialog as its parameter.
            Close();

            (ViewModel.AcceptedCommand as Mirilix.Core.Framework.ViewModels.AsyncCommand).Execute(_agreementCallback);
        }

        [Export("Decline")]
        public override async void DeclineAgreement()
        {
            // Close
            Close();
        }
    }
}
