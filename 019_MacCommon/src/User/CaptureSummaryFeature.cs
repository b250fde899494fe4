using PlatformCommon;

namespace Mac.Common.User
{
    /// <summary>
    /// Capture summary feature for Mac.
    /// </summary>
    public class CaptureSummaryFeature : SummaryFeature
    {
        #region Constructors

        /// <summary>
		/// Initializes a new instance of the <see cref="Mac.Common.User.CaptureSummaryFeature"/> class.
		/// </summary>
		/// <param name="pKey">A key.</param>
		/// <param name="pImagePath">A string containing the path to an image file.</param>
		/// <param name="pDisplayString">A user visible string.</param>
        public CaptureSummaryFeature(string pKey, string pImagePath, string pDisplayString) : base(pKey, pImagePath, pDisplayString)
        {
        }

		#endregion

		#region Feature handler

		/// <summary>
		/// Show the dialog after the Feature is selected.
		/// </summary>
		/// <param name="sender">The Feature.</param>
		/// <param name="e">The event arguments.</param>
		protected override void FeatureHandler(object sender, System.EventArgs e)
		{
            // Returns without showing anything when a summary cannot be created.
            if (!CanCreateSummary())
            {
                return;
            }

            var marginsVM = new SummaryMarginsViewModel();
            var progressVM = new Mirilix.Core.Application.ProgressDialogViewModel{ Message = Mirilix.Apple.Resources.Resources.StrCaptureSummary };

            // The view model is bound to the document that is active at the moment of the click.
            var viewModel = new CaptureSummaryViewModel(Mac.Common.Application.AApplicationMac.Core.ActiveDocumentContext, marginsVM, progressVM);
            var captureSummaryDialog = new CaptureSummaryDialog(Mirilix.Apple.Resources.Resources.StrCaptureSummary, viewModel);
            // Runs the dialog modally, so this handler blocks until the dialog closes.
            captureSummaryDialog.RunModal();
		}
		#endregion
	}
}
