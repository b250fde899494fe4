/*
 * Shows a sheet where the user picks which pages of one document to use, editing a
 * PageRangeViewModel through a PageRangeView. OK copies the typed range into the view model and
 * keeps the sheet open with an error until ComputePageRange accepts it; Cancel sets WasCancelled
 * and closes. The caller reads WasCancelled and ViewModel once the sheet has closed.
 */
using System;
using System.Linq;
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application;
using CoreGraphics;
using Foundation;
using Mac.Common.Application;
using MacUIControls;
using ObjCRuntime;
using PlatformCommon;
using Mac.Common.User;

namespace Mac.Common
{
    public class PageRangeDialog : BBPanel
    {
        const int DIALOG_PADDING = 70;

        /// <summary>
        /// pPageRange is the 1-based text to pre-fill; a non-empty value switches the view model to
        /// the custom range type so an existing selection is shown, while an empty one keeps the
        /// type the view model starts with. pMaxPages is the document's page count.
        /// </summary>
        public PageRangeDialog(string pTitle, string pSubject, string pPageRange, int pMaxPages)
            : base(pTitle)
        {
            ViewModel = new PageRangeViewModel(pMaxPages);
            Subject = pSubject;
            ViewModel.CustomRange = pPageRange;
            if (!string.IsNullOrEmpty(pPageRange))
            {
                ViewModel.RangeType = PageRangeViewModel.RangeTypeEnum.Custom;
            }
            SetupControls(pMaxPages);
			WasCancelled = false;
        }

        /// <summary>
        /// Closes only when the range validates; otherwise an error alert is shown and the sheet
        /// stays open for correction.
        /// </summary>
        public override void OkPressed()
        {
            if (ValidatePageRange())
            {
                Close();
            }
            else
            {
                AApplicationMac.Core.ShowErrorAlert(Resources.StrError, Resources.StrEnterPageRange);
            }
        }

        #region Read-Write Properties
        public string Subject { get; set; }
        protected NSMatrix PageSelectionRadio { get; set; }
        protected BBLabel CustomLabel { get; set; }
        protected PageRangeView PageRangeView { get; set; }

        public PageRangeViewModel ViewModel { get; set; }

		/// <summary>
		/// False after construction and set true only by CancelPressed; the caller checks it on
		/// close to ignore the result.
		/// </summary>
		public bool WasCancelled { get; set; }
        #endregion

        protected override int Width { get { return 330; } }
        protected override int Height { get { return 185; } }

        protected override bool HasCancelButton
        {
            get
            {
                return true;
            }
        }

        protected override bool HasDefaultsButton
        {
            get
            {
                return false;
            }
        }

        #region Layout

        /// <summary>
        /// The panel widens to fit the range view: its width is the larger of RadioButtonWidth +
        /// 200 and 330, so a radio width of 100 keeps 330 while 250 gives 450. The view itself is
        /// RadioButtonWidth + 170 wide, 45 points from the left and 10 points below the title.
        /// </summary>
        void SetupControls(int pMaxPages)
        {
            var topSpacing = 10;
            var leftSpacing = 45;
            PageRangeView = new PageRangeView(ViewModel, 30, false, false);
            PageRangeView.TranslatesAutoresizingMaskIntoConstraints = false;
            ContentView.AddSubview(PageRangeView);
            AddTopConstraint(PageRangeView, TitleField, topSpacing);
            var dialogWidth = Math.Max(PageRangeView.RadioButtonWidth + 130 + DIALOG_PADDING, Width);
            SetContentSize(new CGSize(dialogWidth, Height));
            ConstraintUtilities.SetComponentWidth(ContentView, PageRangeView, PageRangeView.RadioButtonWidth + 130 + 40);
            ConstraintUtilities.SetPositionFromLeft(ContentView, PageRangeView, leftSpacing);
            LayoutViewAboveButtons(PageRangeView);
        }

        #region Constraints

        void AddTopConstraint(NSView pView, NSView pViewAbove, int pDistance)
        {
            NSLayoutConstraint abovePlacement = NSLayoutConstraint.Create(pView, NSLayoutAttribute.Top, NSLayoutRelation.Equal,
                pViewAbove, NSLayoutAttribute.Bottom, 1, pDistance);
            ContentView.AddConstraint(abovePlacement);
        }

        /// <summary>
        /// Builds a visual format string such as |-20-[name(==100)]| for pLeft 20, pLength 100 and
        /// pName "name", placing the view 20 points from the left edge at that fixed width and
        /// against the right edge.
        /// </summary>
        void AddWidthLayoutConstraint(int pLeft, int pLength, string pName, NSView pView)
        {
            var dict = NSMutableDictionary.FromObjectsAndKeys(new NSView[] { pView }, new NSString[] { new NSString(pName) });

            var constraint = NSLayoutConstraint.FromVisualFormat("|-" + pLeft.ToString()+"-["+pName+"(=="+pLength.ToString()+")]|", 0, null, dict);
            ContentView.AddConstraints(constraint);
        }

        #endregion

        #endregion

        /// <summary>
        /// The text field's current text replaces CustomRange before ComputePageRange evaluates it,
        /// so the check sees what the user typed rather than the text the sheet was opened with.
        /// </summary>
        public bool ValidatePageRange()
        {
            ViewModel.CustomRange = PageRangeView.PageRangeField.TextField.StringValue;
            return ViewModel.ComputePageRange();
        }

		/// <summary>
		/// WasCancelled is set before Close so that handlers running during the close, such as
		/// CombineDocumentsDialog.PageRangeClosed, see it.
		/// </summary>
		public override void CancelPressed()
		{
			WasCancelled = true;
			Close();
		}

    }
}
