/*
 * Checks that pressing OK in the change-permissions dialog applies the permission settings to the
 * document only once the permissions password and its confirmation match. Presets keeps saved
 * presets in a plain list, and Dialogs answers every security prompt with nothing, so the dialog
 * runs without any window.
 */
using System;
using System.Collections.Generic;
using Mac.Common;
using Mirilix.Core.Application;
using Mirilix.PDF;
using Xunit;

namespace ValviDor.Tests.Studio
{
    public class ChangePermissionsDialogTests
    {
        class Presets : IChangePermissionsManager
        {
            public event EventHandler OnSavedModelsUpdated { add { } remove { } }
            public List<IChangePermissionsModel> SavedModels { get; set; } = new List<IChangePermissionsModel>();
            /// <summary>
            /// A newly saved preset goes to the front of the list.
            /// </summary>
            public void AddFirstModel(IChangePermissionsModel pModel) => SavedModels.Insert(0, pModel);
        }

        class Dialogs : IDocumentSecurityDialogService
        {
            public void PresentChangePermissionsDialog(Document pDocument) { }
            public void PresentWarning(string pMessage) { }
            /// <summary>
            /// Every password prompt gets an empty answer.
            /// </summary>
            public string PresentInputPasswordBox(string pMessage) => string.Empty;
            public void PresentSavePresetName(Action<string> pCompletion, Func<string, bool> pDuplicateCheck) { }
            public void PresentDeleteWarning(string pName, Action pCompletion) { }
            public void PresentSetPolicyConfirmWithSuppression() { }
        }

        [Fact]
        public void OkLimitsPrintingOnlyOnceThePermissionsPasswordIsConfirmed()
        {
            var document = new Document(null, "plan.pdf");
            var viewModel = new ChangePermissionsViewModel(document, new Presets(), new Dialogs());
            var dialog = new ChangePermissionsDialog(viewModel);

            viewModel.EnablePermissions = true;
            viewModel.AllowPrinting = false;
            viewModel.MasterPassword = "secret";
            viewModel.MasterPasswordConfirm = "secrets";
            // The confirmation differs from the password, so OK must change nothing: no owner
            // password is set and printing is still allowed.
            dialog.OkPressed();
            Assert.False(document.SecurityOwnerPasswordSet);
            Assert.True(document.DocSecurityFlags.CanPrint);

            viewModel.MasterPasswordConfirm = "secret";
            // Once the two match, OK sets the owner password and turns printing off. Copying,
            // which the test never touches, stays allowed.
            dialog.OkPressed();
            Assert.True(document.SecurityOwnerPasswordSet);
            Assert.False(document.DocSecurityFlags.CanPrint);
            Assert.True(document.DocSecurityFlags.CanCopy);
        }
    }
}
