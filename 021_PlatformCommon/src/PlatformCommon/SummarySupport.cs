namespace PlatformCommon
{
    using Mirilix.Core.Application;
    using Mirilix.Core.Framework;
    using Mirilix.Core.Framework.ViewModels;
    using static Mirilix.Framework.Redline;
    using Mirilix.Framework.Support.Annotations;
    using Mirilix.Framework.Views;
    using Mirilix.PDF;
    using Mirilix.PDF.Util;
    using Mirilix.PDF.Util.Report;
    using Resources = Mirilix.Apple.Resources.Resources; //This is here so we don't have to write non-apple code to run the Resources file

    /// <summary>
    /// Common support functions and classes for creating markup summaries from measurements
    /// </summary>
    public class SummarySupport
    {
        /// <summary>
        /// Options for page size
        /// </summary>
        public enum PageSizeEnum
        {
            Letter, Tabloid, Legal, Executive, A4, A3
        }

        /// <summary>
        /// Orientation
        /// </summary>
        public enum OrientationEnum
        {
            Portrait, Landscape
        }

        /// <summary>
        /// implemenation of IReportTracker, drives the progress dialog view model
        /// </summary>
        public class SummaryTracker : IReportTracker
        {
            private ProgressDialogViewModel _viewModel;

            /// <summary>
            /// Ctor
            /// </summary>
            public SummaryTracker(ProgressDialogViewModel pViewModel)
            {
                _viewModel = pViewModel;
                Canceled = false;
            }

            /// <summary>
            /// Determines if the user has canceled the report generation
            /// </summary>
            public bool Canceled { get; set; }

            /// <summary>
            /// Update the progress bar by the predicted amount
            /// </summary>
            public void UpdateProgress()
            {
                // no-op: use the default...this is simple enough that the
                // incremental progress amounts will be sufficient
            }

            /// <summary>
            /// Reset the progress bar to the pesimistic percent with the optimistic factor
            /// </summary>
            /// <param name="pFactor"></param>
            public void ResetProgress(float pFactor)
            {
                _viewModel.Increment = pFactor;
            }

            /// <summary>
            /// Set the ProgressDialog's Text
            /// </summary>
            public void SetProgressText(string pText)
            {
                _viewModel.Message = pText;
            }
        }
    }
}
