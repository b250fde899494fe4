using System;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Framework.View.Input.Get;
using ValviDor.Model.Core;
using ValviDor.Model.Core.Interfaces;

namespace Mac.Common.CompareDocuments
{
    /// <summary>
    /// Interaction for picking PDF points.
    /// </summary>
    public class PickPointsInteraction : IPickPointsInteraction
    {
        #region Member Variables

        private readonly PlatformCommon.IInputManager _inputManager;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pInputManager">A reference the platform input manager.</param>
        public PickPointsInteraction(PlatformCommon.IInputManager pInputManager)
        {
            // Fails at construction rather than on the first BeginInteraction call.
            if (pInputManager == null)
            {
                throw new ArgumentNullException(nameof(pInputManager));
            }
            _inputManager = pInputManager;

            // Set up defaults
            PointCount = 1;
            // Defaults pick a single point with the user kept on the current document.
            IsDocumentSwitchingAllowed = false;
        }

        #endregion

        #region IPickPointsInteraction Interface Implementation

        /// <summary>
        /// Gets or sets the number of points to pick over the duration of the interaction.
        /// </summary>
        public int PointCount { get; set; }

        /// <summary>
        /// Gets or sets whether or not document switching is permitted during the interaction.
        /// </summary>
        public bool IsDocumentSwitchingAllowed { get; set; }

        #endregion

        #region IInteraction<PickPointsEventArgs> Interface Implementation

        /// <summary>
        /// Starts the interaction and returns the user selected points as <see cref="PickPointsEventArgs"/>.
        /// </summary>
        public Task<PickPointsEventArgs> BeginInteraction()
        {
            // The task completes exactly once: with null on cancel or failure, or with the picked
            // points.
            var tcs = new TaskCompletionSource<PickPointsEventArgs>();

            _inputManager.SetCurrentInteraction("GetPoints");
            // If the input manager does not switch to a GetPDFPoints interaction, the caller gets
            // null immediately instead of a task that never finishes.
            var interaction = _inputManager.CurrentInteraction as GetPDFPoints;
            if (interaction == null)
            {
                tcs.SetResult(null);
                return tcs.Task;
            }
            interaction.PointCount = PointCount;
            interaction.AllowDocumentSwitching = IsDocumentSwitchingAllowed;
            EventHandler<EventArgs> onCancel = null;
            // The handler unsubscribes itself so a later cancel cannot call SetResult a second
            // time and throw.
            onCancel = (s, e) =>
            {
                interaction.Cancelled -= onCancel;
                tcs.SetResult(null);
            };
            interaction.Cancelled += onCancel;
            interaction.SetCompletion(() =>
            {
                // Detaches the cancel handler first so a cancel raised after completion cannot
                // complete the task again.
                interaction.Cancelled -= onCancel;
                _inputManager.SetDefaultInteraction();
                PickPointsEventArgs args = null;
                var page = interaction.DocumentCanvas?.DocumentContext?.ActivePage;
                var points = interaction.AcquirePoints();
                // Returns null unless a page is active and exactly PointCount points were picked;
                // asking for 2 and getting 1 gives null.
                if (page != null && points.Length == PointCount)
                {
                    args = new PickPointsEventArgs(page.Index, points);
                }
                tcs.SetResult(args);
            });
            return tcs.Task;
        }

        #endregion
    }
}
