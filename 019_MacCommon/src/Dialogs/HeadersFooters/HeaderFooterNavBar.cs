using Mirilix.MacCommon.Properties;
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModel;
using AppKit;
using Foundation;
using ObjCRuntime;
using System;
using System.ComponentModel;
using Mirilix.PDF.Util;
using Mirilix.Framework.Util;
using System.Text;
using MacUIControls;
using CoreGraphics;
using Mac.Common.ToolStrip;
using PlatformCommon.HeaderFooter;

namespace Mac.Common.Dialogs.HeadersFooters
{
    /// <summary>
    /// Navigation bar for the document preview allowing the user to move between pages in the document preview.
    /// </summary>
    public class HeaderFooterNavBar : BBViewLayerBacked
    {
        #region Constants

        /// <summary>
        /// The buttons are square, so this value also serves as the bar's height.
        /// </summary>
        public const int BUTTON_WIDTH = 26;

        public const int TEXT_FIELD_WIDTH = 100;

        public const int TEXT_FIELD_HEIGHT = 20;

        /// <summary>
        /// Every navigation button shares this square frame.
        /// </summary>
        private readonly CGRect TOOLSTRIP_BUTTON_RECT = new CGRect(0, 0, BUTTON_WIDTH, BUTTON_WIDTH);

        #endregion

        #region Components

        /// <summary>
        /// Gets the navigation toolstrip view
        /// </summary>
        public ToolStripView NavStrip
        {
            get;
            private set;
        }

        /// <summary>
        /// Input field for the current page index
        /// </summary>
        private ToolStripTextField _pageIndexTextField;

        /// <summary>
        /// Button to go to the first page of the document preview
        /// </summary>
        private ToolStripButton _firstPageButton;

        /// <summary>
        /// Button to go to the previous page of the document preview
        /// </summary>
        private ToolStripButton _previousPageButton;

        /// <summary>
        /// Button to go to the next page of the document preview
        /// </summary>
        private ToolStripButton _nextPageButton;

        /// <summary>
        /// Button to go to the last page of the document preview
        /// </summary>
        private ToolStripButton _lastPageButton;

        #endregion

        #region Properties

        /// <summary>
        /// The height that the navigation bar wants to be
        /// </summary>
        public int Height
        {
            get { return BUTTON_WIDTH; }
        }

        /// <summary>
        /// The width that the navigation bar wants to be
        /// </summary>
        public int Width
        {
            // Fixed width used by the panel to centre the bar. Four 26 point buttons plus the 100
            // point field come to 204.
            get { return 204; }
        }

        #endregion

        #region ViewModel

        /// <summary>
        /// Gets the ViewModel for this view
        /// </summary>
        private DocumentPreviewViewModel _viewModel;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new HeaderFooterNavBar
        /// </summary>
        public HeaderFooterNavBar(DocumentPreviewViewModel pViewModel)
        {
            _viewModel = pViewModel;
            // Positioned by Auto Layout constraints from the parent, not by its frame.
            TranslatesAutoresizingMaskIntoConstraints = false;
            AddToolStrip();
            // Subscribed last, after the controls exist, because a change notification refreshes
            // those controls.
            _viewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        #endregion

        #region Toolstrip

        /// <summary>
        /// Populates the toolstrip with the navigation controls
        /// </summary>
        private void PopulateToolStrip()
        {
            // The order of the Add calls sets the left to right order: first, previous, page
            // field, next, last.
            _firstPageButton = new ToolStripButton(ResourcesMac.NavBegin, Mirilix.Apple.Resources.Resources.StrFirstPage, TOOLSTRIP_BUTTON_RECT, FirstClicked);
            NavStrip.Add(_firstPageButton);

            _previousPageButton = new ToolStripButton(ResourcesMac.NavPrevious, Mirilix.Apple.Resources.Resources.StrPreviousPage, TOOLSTRIP_BUTTON_RECT, PreviousClicked);
            NavStrip.Add(_previousPageButton);

            AddPageIndexField();

            _nextPageButton = new ToolStripButton(ResourcesMac.NavNext, Mirilix.Apple.Resources.Resources.StrNextPage, TOOLSTRIP_BUTTON_RECT, NextClicked);
            NavStrip.Add(_nextPageButton);

            _lastPageButton = new ToolStripButton(ResourcesMac.NavEnd, Mirilix.Apple.Resources.Resources.StrLastPage, TOOLSTRIP_BUTTON_RECT, LastClicked);
            NavStrip.Add(_lastPageButton);
        }

        /// <summary>
        /// Adds the page index field to the ToolStrip
        /// </summary>
        private void AddPageIndexField()
        {
            _pageIndexTextField = new ToolStripTextField(new MacUIControls.NativeControlFactory());
            _pageIndexTextField.Frame = new CGRect(0, 0, TEXT_FIELD_WIDTH, TEXT_FIELD_HEIGHT);
            _pageIndexTextField.Target = this;
            // The action fires only on Return. Leaving the field does not jump to a page.
            _pageIndexTextField.Cell.SetSendsActionOnEndEditing(false);
            // The selector must match the Export name on GoToPage, or the action will not reach
            // the method.
            _pageIndexTextField.Action = new Selector("GoToPage");
            NavStrip.Add(_pageIndexTextField);
        }

        /// <summary>
        /// Handler for when the first page button is clicked
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event arguments.</param>
        private void FirstClicked(object sender, EventArgs e)
        {
            _viewModel.FirstPageCommand.Execute(null);
        }

        /// <summary>
        /// Handler for when the previous page button is clicked
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event arguments.</param>
        private void PreviousClicked(object sender, EventArgs e)
        {
            _viewModel.PreviousPageCommand.Execute(null);
        }

        /// <summary>
        /// Handler for when the next page button is clicked
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event arguments.</param>
        private void NextClicked(object sender, EventArgs e)
        {
            _viewModel.NextPageCommand.Execute(null);
        }

        /// <summary>
        /// Handler for when the last page button is clicked
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event arguments.</param>
        private void LastClicked(object sender, EventArgs e)
        {
            _viewModel.LastPageCommand.Execute(null);
        }

        /// <summary>
        /// Handler for when the text field is changed to specify a page number
        /// </summary>
        [Export("GoToPage")]
        public void GoToPage()
        {
            int index = _viewModel.DocItem.Document.Pages.FindPageIndex(_pageIndexTextField.StringValue);
            _viewModel.CurrentPageIndex = index;
        }

        /// <summary>
        /// Subview the toolstrip
        /// </summary>
        private void AddToolStrip()
        {
            // The strip is built with the button size, so its height matches Height.
            NavStrip = new ToolStripView(BUTTON_WIDTH);
            NavStrip.TranslatesAutoresizingMaskIntoConstraints = false;
            NavStrip.BackgroundColor = NSColor.Clear;
            AddSubview(NavStrip);
            PopulateToolStrip();

            // The width is measured only after the strip is populated, because it depends on the
            // controls that were added.
            nfloat width = NavStrip.WidthForButtons();
            // A multiplier of 0 makes this a fixed width equal to the constant, not a proportion
            // of the parent.
            NSLayoutConstraint widthConstraint = NSLayoutConstraint.Create(NavStrip, NSLayoutAttribute.Width, NSLayoutRelation.Equal, this, NSLayoutAttribute.Width, multiplier: 0, constant: width);
            AddConstraint(widthConstraint);

            ConstraintUtilities.ApplyEqualHeightConstraint(this, NavStrip, this);
        }

        #endregion

        #region Updating

        /// <summary>
        /// Updates the display of the navigation bar depending on the model
        /// passed into the constructor. Dispatches to main thread.
        /// </summary>
        public void Refresh()
        {
            // Property changes may arrive off the main thread, and AppKit controls must be updated
            // on it.
            MainThreadInvoker.ExecuteOnMainThread(() =>
            {
                // The field shows the page as 1-based "X of Y", while CurrentPageIndex is 0-based.
                // Index 0 in a 5 page document shows 1 of 5.
                RefreshPageIndex();
                RefreshPageNavigation();
                NavStrip.Refresh();
            });
        }

        /// <summary>
        /// Refreshes the UI when the ViewModel changes (document, current page index, header/footer)
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event Arguments</param>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these properties affect the bar. Other property changes are ignored.
            if (e.PropertyName == "DocItem" ||
                e.PropertyName == "CurrentPageIndex" ||
                e.PropertyName == "CurrentHeaderFooter")
            {
                Refresh();
            }
        }

        /// <summary>
        /// Sets the button enabled.
        /// </summary>
        /// <param name="pButton">The button</param>
        /// <param name="pEnabled">True if the button should be enabled, false if it should be disabled</param>
        private void SetButtonEnabled(ToolStripButton pButton, bool pEnabled)
        {
            pButton.Enabled = pEnabled;
            // Forces a redraw so that the change to the enabled state shows immediately.
            pButton.NeedsDisplay = true;
        }

        /// <summary>
        /// Refreshs the page navigation.
        /// </summary>
        private void RefreshPageNavigation()
        {
            // Button state mirrors the commands' CanExecute. For example, first and previous
            // follow whatever those commands report.
            SetButtonEnabled(_firstPageButton, _viewModel.FirstPageCommand.CanExecute(null));
            SetButtonEnabled(_previousPageButton, _viewModel.PreviousPageCommand.CanExecute(null));
            SetButtonEnabled(_nextPageButton, _viewModel.NextPageCommand.CanExecute(null));
            SetButtonEnabled(_lastPageButton, _viewModel.LastPageCommand.CanExecute(null));
        }

        /// <summary>
        /// Refreshes the text field with the current page index.
        /// </summary>
        private void RefreshPageIndex()
        {
            var doc = _viewModel.DocItem.Document;
            int pageIdx = _viewModel.CurrentPageIndex;
            // Indexing with CurrentPageIndex requires it to be within the document's page range.
            var page = _viewModel.DocItem.Document.Pages[_viewModel.CurrentPageIndex];
            // The total comes from the catalog's page count, not from the Pages collection that is
            // indexed above.
            int docTotalPageCount = doc.DocCatalog.Pages.Count;

            StringBuilder sb = new StringBuilder();
            int x = pageIdx + 1;
            sb.Append(string.Format(Mirilix.Apple.Resources.Resources.StrXOfY, x, docTotalPageCount));
            _pageIndexTextField.StringValue = sb.ToString();
        }

        #endregion
    }
}
