/*
 * Builds the Insert Pages options on top of the combine-documents dialog: a Before/After pop-up, a
 * radio matrix for first, last or a typed page, a page field with an 'of N' label and an
 * interleave checkbox, all in one section headed with the target document's name. The controls
 * write user choices into InsertPagesViewModel. The view model's change notifications come back
 * through HandleViewModelPropertyChanged, which syncs the controls and enables or disables the
 * page field and the checkbox. Pages typed by the user are one-based, while the view model stores
 * them zero-based. Validate checks a typed page against the active document's page count.
 */
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.PDF;
using Foundation;
using Mac.Common.Application;
using MacUIControls;
using ObjCRuntime;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Mac.Common
{
    public class InsertPagesDialog : CombineDocumentsDialog
    {
        /// <summary>
        /// File name of the active document when the dialog is built; it is shown in the section
        /// header.
        /// </summary>
        readonly string _documentToInsertInto;
        /// <summary>
        /// Pairs each placement with its pop-up title. It is used both to fill the pop-up and to
        /// map the selected title back to a placement, so the titles must be distinct.
        /// </summary>
        Dictionary<InsertPagesViewModel.InsertPageLocationOptions, string> _enumToStringMapping;

        public InsertPagesDialog(string pTitle, InsertPagesViewModel pViewModel) : base(pTitle, pViewModel)
        {
            _documentToInsertInto = AApplicationMac.Core.ActiveDocumentContext.Document.FileName;
            // Built before the section is created, since CreateInsertPagePlacement indexes this
            // map.
            _enumToStringMapping = new Dictionary<InsertPagesViewModel.InsertPageLocationOptions, string>
            {
                {InsertPagesViewModel.InsertPageLocationOptions.After, Resources.StrAfter },
                {InsertPagesViewModel.InsertPageLocationOptions.Before, Resources.StrBefore }
            };

            CreateInsertPageOptionsSection();
            LayoutInsertPageOptionsSection();

            // Preferences are read after the controls exist, because the property change
            // notifications they raise update those controls; a remembered page other than the
            // first shows as 'Page:' with its number, which Validate checks against this document.
            ViewModel.ReadPreferences();
            // The view model holds a zero-based index, so adding one gives the page number to
            // show: a saved preference of 5 becomes index 4 and shows as 5 again. Only a page
            // after the first switches the matrix to the typed-page row.
            var page = (ViewModel as InsertPagesViewModel).InsertRelativeToPage + 1;
            // SelectCellWithTag returns false if no cell carries the tag, and the field is then
            // left untouched.
            if (page > 1 && InsertRelativeTo.SelectCellWithTag((int)InsertPagesViewModel.RelativeToOptions.Specific))
            {
                SpecifyPageInput.StringValue = page.ToString();
                ToggleSpecifyPageInput();
            }
        }

        public NSView InsertPageOptionsSection { get; private set; }

        public NSMatrix InsertRelativeTo { get; private set; } 

        public PopUpButtonLabelView InsertPagePlacement { get; private set; }

        public CheckmarkLabelView InterleavePages { get; private set; }

        public NSTextField SpecifyPageInput { get; private set; }

        public BBLabel SpecifyPageTotalPageLabel { get; private set; }

        /// <summary>
        /// Adds room for the insert options section to the base dialog's height.
        /// </summary>
        protected override int Height => base.Height + 160;

        /// <summary>
        /// Creates the section view and all its controls as subviews, so that
        /// LayoutInsertPageOptionsSection can constrain each of them inside
        /// InsertPageOptionsSection.
        /// </summary>
        private void CreateInsertPageOptionsSection()
        {
            var controlFactory = new NativeControlFactory();
            InsertPageOptionsSection = new NSView
            {
                TranslatesAutoresizingMaskIntoConstraints = false
            };

            CreateInsertPagePlacement(controlFactory);
            CreateInsertRelativeToRadioButtons();

            SpecifyPageInput = new BBNumbersOnlyTextField((ViewModel as InsertPagesViewModel).NumberOfPagesInDocument);
            // Whenever editing ends with a parsable number, the one-based value goes to the view
            // model. Its setter converts the value to an index and raises the notification that
            // re-evaluates the page field and the checkbox.
            SpecifyPageInput.EditingEnded += (sender, e) => { if (int.TryParse(SpecifyPageInput.StringValue, out int page)) (ViewModel as InsertPagesViewModel).InsertRelativeToPage = page; };
            InsertPageOptionsSection.AddSubview(SpecifyPageInput);

            // Shows the document's total page count next to the field, using the StrOfX format.
            SpecifyPageTotalPageLabel = new BBLabel(string.Format(Resources.StrOfX, (ViewModel as InsertPagesViewModel).NumberOfPagesInDocument))
            {
                TranslatesAutoresizingMaskIntoConstraints = false
            };
            InsertPageOptionsSection.AddSubview(SpecifyPageTotalPageLabel);

            InterleavePages = new CheckmarkLabelView(Resources.StrInterleavePages, false, SetInterleavePages, controlFactory)
            {
                TranslatesAutoresizingMaskIntoConstraints = false
            };
            InsertPageOptionsSection.AddSubview(InterleavePages);

            // The section header is formatted with the target file name.
            var section = AddSection(InsertPageOptionsSection, string.Format(Resources.StrIntoX, _documentToInsertInto), UseFileNameInPageLabel, 0, ButtonStrip);
            section.HeaderLabel.LineBreakMode = NSLineBreakMode.ByTruncatingMiddle;
            // A lowered horizontal compression resistance lets a long file name give way and
            // truncate in the middle.
            section.HeaderLabel.SetContentCompressionResistancePriority(499, NSLayoutConstraintOrientation.Horizontal);
            section.NeedsLayout = true;
        }

        private void CreateInsertPagePlacement(IControlFactory pControlFactory)
        {
            // Created with an empty label; its items follow the enum's declaration order, Before
            // then After.
            InsertPagePlacement = new PopUpButtonLabelView(string.Empty, SetInsertPagePlacement, pControlFactory, 0, 100)
            {
                TranslatesAutoresizingMaskIntoConstraints = false
            };

            foreach (InsertPagesViewModel.InsertPageLocationOptions placement in Enum.GetValues(typeof(InsertPagesViewModel.InsertPageLocationOptions)))
            {
                InsertPagePlacement.PopupButton.AddItem(_enumToStringMapping[placement]);
            }

            InsertPageOptionsSection.AddSubview(InsertPagePlacement);
        }

        private void CreateInsertRelativeToRadioButtons()
        {
            var rowCell = new NSButtonCell();
            rowCell.SetButtonType(NSButtonType.Radio);
            rowCell.SetFont(NSFont.SystemFontOfSize(NSFont.SystemFontSize));

            // Three rows in one column in radio mode, so picking one cell deselects the others.
            // Because empty selection is disallowed, one row is always chosen.
            InsertRelativeTo = new NSMatrix(new CoreGraphics.CGRect(0, 0, 300, 35), NSMatrixMode.Radio, rowCell, (nint)3, (nint)1);
            InsertRelativeTo.CellSize = new System.Drawing.SizeF(200, 16);
            InsertRelativeTo.IntercellSpacing = new System.Drawing.SizeF(10, 10);
            InsertRelativeTo.AllowsEmptySelection = false;
            InsertRelativeTo.TranslatesAutoresizingMaskIntoConstraints = false;
            // Clicks call RelativeToSelected, which is exported under this selector.
            InsertRelativeTo.Action = new Selector("relativeToSelected");

            InsertRelativeTo.Cells[0].Title = Resources.StrFirstPage;
            // Tags carry the negative RelativeToOptions values, which the view model's setter
            // treats as markers rather than as page numbers.
            InsertRelativeTo.Cells[0].Tag = (int)InsertPagesViewModel.RelativeToOptions.First;

            InsertRelativeTo.Cells[1].Title = Resources.StrLastPage;
            InsertRelativeTo.Cells[1].Tag = (int)InsertPagesViewModel.RelativeToOptions.Last;

            // The third row, index 2, is the one Validate checks for a typed page.
            InsertRelativeTo.Cells[2].Title = Resources.StrPage + ": ";
            InsertRelativeTo.Cells[2].Tag = (int)InsertPagesViewModel.RelativeToOptions.Specific;

            InsertPageOptionsSection.AddSubview(InsertRelativeTo);
        }

        /// <summary>
        /// Stacks the pop-up, the radio matrix and the checkbox vertically and indents them 14
        /// points from the section's left edge. It places the page field and its label on the
        /// matrix's bottom row, beside the 'Page:' title.
        /// </summary>
        void LayoutInsertPageOptionsSection()
        {
            // Puts the pop-up's top 3 points below the section's top.
            var sectionConstraint = NSLayoutConstraint.Create(InsertPageOptionsSection, NSLayoutAttribute.Top, NSLayoutRelation.Equal, InsertPagePlacement, NSLayoutAttribute.Top, 1, -3f);
            InsertPageOptionsSection.AddConstraint(sectionConstraint);

            LayoutViewBelowView(InsertPageOptionsSection, InsertRelativeTo, InsertPagePlacement);
            LayoutViewBelowView(InsertPageOptionsSection, InterleavePages, InsertRelativeTo);

            ConstraintUtilities.SetComponentWidth(InsertPageOptionsSection, SpecifyPageInput, 30);
            ConstraintUtilities.SetComponentHeight(InsertPageOptionsSection, SpecifyPageInput, 20);

            // The field's left edge sits 140 points left of the matrix's right edge. Its bottom
            // lines up with the matrix's bottom, which is the 'Page:' row.
            InsertPageOptionsSection.AddConstraint(NSLayoutConstraint.Create(SpecifyPageInput, NSLayoutAttribute.Left, NSLayoutRelation.Equal, InsertRelativeTo, NSLayoutAttribute.Right, 1, -140));
            InsertPageOptionsSection.AddConstraint(NSLayoutConstraint.Create(SpecifyPageInput, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, InsertRelativeTo, NSLayoutAttribute.Bottom, 1, 0));

            // The total-pages label starts 5 points right of the field and is bottom-aligned with
            // the same row.
            InsertPageOptionsSection.AddConstraint(NSLayoutConstraint.Create(SpecifyPageTotalPageLabel, NSLayoutAttribute.Left, NSLayoutRelation.Equal, SpecifyPageInput, NSLayoutAttribute.Right, 1, 5));
            InsertPageOptionsSection.AddConstraint(NSLayoutConstraint.Create(SpecifyPageTotalPageLabel, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, InsertRelativeTo, NSLayoutAttribute.Bottom, 1, 0));

            foreach (var view in InsertPageOptionsSection.Subviews)
            {
                // The field and its label are already placed against the matrix, so they skip the
                // shared left indent.
                if (view == SpecifyPageInput || view == SpecifyPageTotalPageLabel)
                {
                    continue;
                }

                // Equivalent to view.Left = section.Left + 14.
                var constraint = NSLayoutConstraint.Create(InsertPageOptionsSection, NSLayoutAttribute.Left, NSLayoutRelation.Equal, view, NSLayoutAttribute.Left, 1, -14);
                InsertPageOptionsSection.AddConstraint(constraint);
            }
        }
        
        /// <summary>
        /// Radio matrix action. First and Last send their marker tags to the view model, which
        /// resolves them to index 0 or to the last index and notifies back; the page field is then
        /// disabled and cleared through HandleViewModelPropertyChanged. Choosing Specific only
        /// enables and focuses the field. The page itself is set when editing ends or in Validate.
        /// </summary>
        [Export("relativeToSelected")]
        private void RelativeToSelected()
        {
            // Drops any edit in progress in the page field before the selection changes.
            SpecifyPageInput.AbortEditing();

            switch ((long)InsertRelativeTo.SelectedTag)
            {
                case (long)InsertPagesViewModel.RelativeToOptions.First:
                    (ViewModel as InsertPagesViewModel).InsertRelativeToPage = (int)InsertPagesViewModel.RelativeToOptions.First;
                    break;
                case (long)InsertPagesViewModel.RelativeToOptions.Last:
                    (ViewModel as InsertPagesViewModel).InsertRelativeToPage = (int)InsertPagesViewModel.RelativeToOptions.Last;
                    break;
                case (long)InsertPagesViewModel.RelativeToOptions.Specific:
                    ToggleSpecifyPageInput();
                    break;
            }
        }

        /// <summary>
        /// Mirrors view model changes into the controls. The 'InsertRelativeTo' and 'OpenFiles'
        /// cases match notification names written as string literals, so they must stay equal to
        /// the names that are raised.
        /// </summary>
        protected override void HandleViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var viewModel = ViewModel as InsertPagesViewModel;
            switch (e.PropertyName)
            {
                case "InsertRelativeTo":
                    ToggleSpecifyPageInput();
                    // Interleave availability also depends on the relative page, so it is
                    // recalculated on every page change.
                    ToggleInterleavePages(viewModel.InsertPagePlacement);
                    break;
                case nameof(viewModel.InterleavePages):
                    InterleavePages.SetState(viewModel.InterleavePages);
                    break;
                case nameof(viewModel.InsertPagePlacement):
                    var placement = _enumToStringMapping[viewModel.InsertPagePlacement];
                    // Selects the pop-up item by its mapped title, which keeps the pop-up in step
                    // when the placement is changed from code, such as when preferences are read.
                    InsertPagePlacement.PopupButton.SelectItem(placement);
                    ToggleInterleavePages(viewModel.InsertPagePlacement);
                    break;
                case "OpenFiles":
                    // Enabled only while some other open document is not yet in the list.
                    AddOpenFilesButton.Enabled = ViewModel.HasOpenFiles();
                    break;
            }
        }

        private void SetInsertPagePlacement(object sender, EventArgs e)
        {
            var selectedTitle = InsertPagePlacement.PopupButton.SelectedItem.Title;
            // Maps the chosen title back to its placement. If nothing matches, FirstOrDefault
            // returns a default pair whose Key is Before, the enum's zero value.
            var placementLocation = _enumToStringMapping.FirstOrDefault(x => x.Value == selectedTitle).Key;

            (ViewModel as InsertPagesViewModel).InsertPagePlacement = placementLocation;
        }

        /// <summary>
        /// Interleaving stays available for Before. For After, it needs a document of more than one
        /// page and a relative page that is not the last one. With 10 pages and After, index 9
        /// disables it and index 8 allows it. When it is disabled, the box is also unchecked.
        /// </summary>
        private void ToggleInterleavePages(InsertPagesViewModel.InsertPageLocationOptions pSelectedPageLocation)
        {
            var isBefore = pSelectedPageLocation == InsertPagesViewModel.InsertPageLocationOptions.Before;
            var pageCount = (ViewModel as InsertPagesViewModel).NumberOfPagesInDocument;
            var isOnLastPage = (ViewModel as InsertPagesViewModel).InsertRelativeToPage == pageCount - 1;
            var hasMoreThanOneInputPage = pageCount > 1;

            InterleavePages.Enabled = isBefore || (!isOnLastPage && hasMoreThanOneInputPage);

            if (!InterleavePages.Enabled)
                InterleavePages.SetState(false);
        }

        /// <summary>
        /// Enables the page field only while the 'Page:' row is selected. When enabled, the field
        /// takes keyboard focus; otherwise its text is cleared.
        /// </summary>
        private void ToggleSpecifyPageInput()
        {
            SpecifyPageInput.Enabled = InsertRelativeTo.SelectedTag == (int)InsertPagesViewModel.RelativeToOptions.Specific;

            if (SpecifyPageInput.Enabled)
                SpecifyPageInput.BecomeFirstResponder();
            else
                SpecifyPageInput.StringValue = string.Empty;
        }

        private void SetInterleavePages(object sender, EventArgs e)
        {
            (ViewModel as InsertPagesViewModel).InterleavePages = InterleavePages.State;
        }

        /// <summary>
        /// Only the typed-page row needs checking; first page and last page always pass.
        /// </summary>
        public override bool Validate()
        {
            if (InsertRelativeTo.SelectedRow == 2)
                return VerifySpecificPageInput();
            
            return true;
        }

        protected override void UpdateViewModel()
        {
            var viewModel = ViewModel as InsertPagesViewModel;
            // Copies the checkbox state into the view model before the base update runs.
            viewModel.InterleavePages = InterleavePages.State;
            base.UpdateViewModel();
        }

        /// <summary>
        /// A click on the dialog's background clears the first responder, which ends any edit in
        /// the page field.
        /// </summary>
        public override void MouseDown(NSEvent theEvent)
        {
            SpecifyPageInput.Window.MakeFirstResponder(null);
        }

        /// <summary>
        /// Accepts a whole number from 1 to the document's page count and stores it in the view
        /// model, which keeps it zero-based. With 10 pages, '10' is stored as index 9. '0', '11' or
        /// text that won't parse (page stays 0) all fail; the field's text is then selected and
        /// false is returned.
        /// </summary>
        private bool VerifySpecificPageInput()
        {
            InsertPagesViewModel viewModel = (ViewModel as InsertPagesViewModel);
            bool success = int.TryParse(SpecifyPageInput.StringValue, out var page);
            bool isInDocRange = page <= viewModel.NumberOfPagesInDocument && page > 0;

            if (success && isInDocRange)
            {
                viewModel.InsertRelativeToPage = page;
                return true;
            }

            SpecifyPageInput.SelectText(this);
            SpecifyPageInput.Window.BecomeFirstResponder();
            return false;
        }
    }
}
