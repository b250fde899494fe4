/*
 * Checks that the scale check asks the user only when a page it covers has no scale, and that
 * choosing calibrate in that dialog switches the interaction to the calibrate tool. Interactions
 * records the key last set on it. CalibrateAnswer plays the modal dialog by running its calibrate
 * command and then passing the dialog's result to the completion. Checker wires both into
 * CheckScaleOnPageModel together with a scale-not-set dialog whose last flag chooses between
 * checking the current page and checking all pages.
 */
using System;
using System.Linq;
using Mirilix.Core.Utilities.GUI;
using PlatformCommon.Input.Measurement;
using ValviDor.Model.Core.Interfaces.ApplicationModels;
using ValviDor.Model.Core.Interfaces.ApplicationModels.Interactions;
using ValviDor.Model.Core.Measurements;
using ValviDor.ViewModel.Core.EventArgs;
using ValviDor.ViewModel.Core.Interfaces;
using ValviDor.ViewModel.Core.Measurements;
using Xunit;

namespace ValviDor.Tests.Measurements
{
    public class ScaleCheckTests
    {
        class Interactions : IInteractionManager
        {
            /// <summary>
            /// Starts on Select and keeps whichever key is set last, so the test can read which
            /// tool calibrating chose.
            /// </summary>
            public string CurrentInteractionKey { get; private set; } = "Select";
            public void SetCurrentInteraction(string pKey) { CurrentInteractionKey = pKey; }
        }

        /// <summary>The user answers the scale dialog by choosing to calibrate.</summary>
        class CalibrateAnswer : IDialogService
        {
            /// <summary>
            /// Counts modal dialogs shown, so the test can tell whether a check asked at all.
            /// </summary>
            public int Shown;
            public void ShowModal(IViewModel pViewModel, Action<ClosedEventArgs> pCompletion = null)
            {
                Shown++;
                var dialog = (ScaleNotSetViewModel)pViewModel;
                dialog.PerformCalibrate.Execute(null);
                // The completion gets the dialog's Result only after the calibrate command has
                // run.
                pCompletion?.Invoke(new ClosedEventArgs(dialog, dialog.Result));
            }
            /// <summary>
            /// Only modal dialogs are expected here; any other kind of dialog fails the test by
            /// throwing.
            /// </summary>
            public void ShowAlert(string pTitle = null, string pMessage = null, AlertButtons pButtons = default(AlertButtons), AlertIcons pIcon = default(AlertIcons), Action<ClosedEventArgs> pCompletion = null) => throw new NotSupportedException();
            public void ShowOpenFile(string pTitle, string pPath, FileDialogFilter[] pFilters, bool pIsMultiSelect, Action<OpenFileClosedEventArgs> pCompletion) => throw new NotSupportedException();
            public void ShowSaveFile(string pTitle, string pPath, FileDialogFilter[] pFilters, Action<SaveFileClosedEventArgs> pCompletion) => throw new NotSupportedException();
            public void ShowOpenFolder(string pTitle, string pPath, bool pIsMultiSelect, Action<OpenFolderClosedEventArgs> pCompletion) => throw new NotSupportedException();
        }

        class Checker : CheckScaleOnPageModel
        {
            public Checker(ThreePageDocumentModel pDocument, IInteractionManager pInteractions, IDialogService pDialogs, bool pLimited)
                : base(pDocument, new MeasurementsModelContext(() => null), new CalibrationHelper(pInteractions, pDocument),
                       new ScaleNotSetViewModel(new Scale("1", "10", null, null, "1", "10", null, null), pDocument, pLimited))
            {
                DialogService = pDialogs;
            }
        }

        [Fact]
        public void AMissingScaleAsksAndCalibrateSwitchesToTheCalibrateTool()
        {
            var document = new ThreePageDocumentModel();
            // Only page 1 gets a scale, so pages 0 and 2 have none; that gap is what the all-pages
            // check finds.
            document.Pages[1].XScale = new Scale("1", "4", null, null, "1", "4", null, null);
            var interactions = new Interactions();
            var dialogs = new CalibrateAnswer();

            // The current page has its scale: nothing is asked.
            Assert.True(new Checker(document, interactions, dialogs, true).CheckScale(false));
            Assert.Equal(0, dialogs.Shown);

            // Other pages have none: checking all pages asks, and calibrating starts the calibrate tool.
            Assert.False(new Checker(document, interactions, dialogs, false).CheckScale(false));
            Assert.Equal(1, dialogs.Shown);
            // The same dialogs object serves both checks, so a count of 1 also shows that the
            // first check asked nothing.
            Assert.Equal("MeasureCalibrate", interactions.CurrentInteractionKey);
        }
    }
}
