/*
 * Wraps the platform's "GetRectangle" input mode in a task. It switches the input manager to that
 * interaction and hands back the task. When the interaction reports completion, it restores the
 * default interaction and completes the task with the page index and rectangle. The result is null
 * if the current interaction is not a GetPDFRectangle or no page was picked.
 */
using System;
using System.Threading.Tasks;
using ValviDor.Model.Core;
using ValviDor.Model.Core.Interfaces;
using PlatformCommon;

namespace Mac.Common.CompareDocuments
{
    /// <summary>
    /// Interaction for picking a PDF rectangle window.
    /// </summary>
    public class SelectWindowInteraction : ISelectWindowInteraction
    {
        #region Member Variables

        private readonly IInputManager _inputManager;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pInputManager">A reference the platform input manager.</param>
        public SelectWindowInteraction(IInputManager pInputManager)
        {
            if (pInputManager == null)
            {
                throw new ArgumentNullException(nameof(pInputManager));
            }
            _inputManager = pInputManager;
        }

        #endregion

        #region IInteraction<SelectWindowEventArgs> Interface Implementation

        /// <summary>
        /// Starts the interaction and returns the user's selected rectangle.
        /// </summary>
        public Task<SelectWindowEventArgs> BeginInteraction()
        {
            var tcs = new TaskCompletionSource<SelectWindowEventArgs>();

            _inputManager.SetCurrentInteraction("GetRectangle");
            var interaction = _inputManager.CurrentInteraction as GetPDFRectangle;
            if (interaction == null)
            {
                // Completing at once with null keeps callers that await the task from waiting
                // forever.
                tcs.SetResult(null);
                return tcs.Task;
            }
            interaction.AllowDocumentSwitching = false;
            interaction.SetCompletion((rect, page) =>
            {
                // This runs before SetResult, so code continuing after the await already sees the
                // default input mode.
                _inputManager.SetDefaultInteraction();
                var args = page != null ? new SelectWindowEventArgs(page.Index, rect) : null;
                tcs.SetResult(args);
            });
            return tcs.Task;
        }

        #endregion
    }
}
