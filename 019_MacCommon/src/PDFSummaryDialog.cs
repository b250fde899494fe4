/*
 * Collects options for a PDF summary from the user and then starts building it through a
 * PDFSummaryViewModel. The constructor subscribes to the view model's PropertyChanged event,
 * builds the controls from the view model's current values, and lays them out in three labeled
 * sections: page range, summary options and PDF options. Controls write user changes into the view
 * model through lambdas, a text Changed handler or exported selectors. ViewModel_PropertyChanged
 * carries some view-model changes back into the controls. Pressing OK commits any pending padding
 * text, opens a progress sheet and runs the create command, and the "Finished" notification closes
 * the dialog.
 */
using System;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Utilities;
using Foundation;
using AppKit;
using PlatformCommon;
using Mirilix.Apple.Resources;
using System.Collections.Generic;
using Mac.Common.Application;
using MacUIControls;
using System.ComponentModel;
using System.Drawing;

namespace Mac.Common
{
    public class PDFSummaryDialog : SplitViewDialog
    {
        /// <summary>
        /// The view model holds every option value; each control takes its starting state from it
        /// and writes user changes back into it.
        /// </summary>
        private PDFSummaryViewModel _viewModel = null;

        private PageRangeView _pageRangeView = null;
        private NSView _summaryOptionsView = null;
        private NSView _pdfOptionsView = null;

        /// <summary>
        /// Assigned only in OkPressed, so the "Progress" case in ViewModel_PropertyChanged relies
        /// on progress notifications arriving after OK has been pressed.
        /// </summary>
        private ProgressDialog _progressDialog = null;

        private CheckmarkLabelView _excludeFilteredMarkups = null;
        private CheckmarkLabelView _excludeHiddenColumns = null;
        private CheckmarkLabelView _appendToCurrentPDF = null;
        private CheckmarkLabelView _createHyperlinks = null;
        private CheckmarkLabelView _includeTotals = null;
        private CheckmarkLabelView _includePageContent = null;
        private CheckmarkLabelView _useCurrentColumnWidths = null;
        private BBLabelWithTextField _titleField = null;

        private PopUpButtonLabelView _style = null;
        private PopUpButtonLabelView _preview = null;
        private PopUpButtonLabelView _pageSize = null;
        private PopUpButtonLabelView _orientation = null;

        private LabeledSectionView _pdfOptionsSection = null;

        /// <summary>
        /// Last accepted padding percentage, restored when the typed text cannot be parsed. The 25
        /// holds only until LayoutContentPaddingComponent sets it from the view model.
        /// </summary>
        private double _recentPaddingValue = 25;
        private BBNumericUpDown _contentPadding;
        private NSButton _setMarginsButton;

        /// <summary>
        /// Padding bounds in percent. They serve both as the stepper limits and as clamps for typed
        /// values: a typed 5 becomes 10, and a typed 95 becomes 90.
        /// </summary>
        private const float MIN_PADDING = 10;
        private const float MAX_PADDING = 90;

        /// <summary>
        /// The handler is attached before CreateControls, so a notification raised while the
        /// controls are built, such as by UpdateTitle after the title field exists, already reaches
        /// the controls.
        /// </summary>
        public PDFSummaryDialog(string pTitle, PDFSummaryViewModel pViewModel) : base(pTitle)
        {
            this._viewModel = pViewModel;

            this._viewModel.PropertyChanged += new PropertyChangedEventHandler(ViewModel_PropertyChanged);

            // LayoutControls constrains the views created here and reads the page range view's
            // intrinsic width, so these two calls must stay in this order.
            CreateControls();
            LayoutControls();
        }

        /// <summary>
        /// Clicking the dialog background ends any open text edit. The title edit is simply
        /// aborted. The padding text is first committed, meaning parsed, clamped and written to the
        /// view model, so the typed value is kept before its edit is aborted.
        /// </summary>
        public override void MouseDown(NSEvent e)
        {
            if(this._titleField != null)
            {
                this._titleField.TextField.AbortEditing();
            }
            if(this._contentPadding != null)
            {
                ContentPaddingEndEditing();
                this._contentPadding.TextField.AbortEditing();
            }

            base.MouseDown(e);
        }

        /// <summary>
        /// Dispatches on the changed property name, and names not listed are ignored. Style and
        /// AppendToCurrentPDF recompute which checkmarks are enabled, Title and Orientation are
        /// copied back into their controls, and Progress and Finished drive the progress sheet and
        /// closing.
        /// </summary>
        public void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Style":
                    {
                        _useCurrentColumnWidths.Enabled = _viewModel.Style == PDFSummaryViewModel.StyleEnum.Table;                            
                        break;
                    }
                case "AppendToCurrentPDF":
                    {
                        // Hyperlinks can be turned on only while appending is selected, a document
                        // is active and that document's security flags allow editing.
                        _createHyperlinks.Enabled = (this._viewModel.AppendToCurrentPDF && SecurityAllowsAppending());
                        break;
                    }
                case "Progress":
                    {
                        this._progressDialog.SetProgress(_viewModel.Progress);
                        break;
                    }
                case "Finished":
                    {
                        this.Close();
                        break;
                    }
                case "Title":
                    {
                        this._titleField.TextField.StringValue = _viewModel.Title;
                        break;
                    }
                case "Orientation":
                    {
                        // The popup index is the enum's integer value, so the enum order must
                        // match the item order added in addPDFOptionsView.
                        _orientation.PopupButton.SelectItem((nint)(int)_viewModel.Orientation);
                        break;
                    }
            }
        }

        /// <summary>
        /// With an invalid page range, an error alert is shown and the dialog stays open. Otherwise
        /// the padding text is committed first so the command sees the typed value, then the
        /// progress sheet opens on this window and the create command runs.
        /// </summary>
        public override void OkPressed()
        {
            if(_viewModel.PageRangeViewModel.PageRangeIsValid)
            {
                ContentPaddingEndEditing();

                _progressDialog = new ProgressDialog(_viewModel.ProgressViewModel, string.Empty);
                _progressDialog.BeginSheet(this.ContentView.Window);
                _viewModel.CreateSummaryCommand.Execute(null);
            }
            else
            {
                AApplicationMac.Core.ShowErrorAlert(Resources.StrError, Resources.StrEnterPageRange);
            }            
        }

        /// <summary>
        /// The fixed width of the dialog.
        /// </summary>
        /// <returns>Width of the dialog</returns>
        protected override int Width
        {
            get { return 280; }
        }
        /// <summary>
        /// The fixed height of the dialog.
        /// </summary>
        /// <returns>Height of the dialog</returns>
        protected override int Height
        {
            get { return 664; }
        }

        protected override bool HasCancelButton
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// A new list is built on each access. The margins button is created once and then reused,
        /// so every list holds the same button instance, after the defaults button when
        /// HasDefaultsButton is true.
        /// </summary>
        protected override List<NSButton> LeftSideButtons
        {
            get
            {
                var oButtons = new List<NSButton>();
                if(HasDefaultsButton)
                {
                    oButtons.Add(this.DefaultsButton);
                }
                if(this._setMarginsButton == null)
                {
                    createMarginsButton();
                }
                oButtons.Add(this._setMarginsButton);
                return oButtons;
            }
        }

        private void createMarginsButton()
        {
            this._setMarginsButton = new NSButton();
            this._setMarginsButton.Title = Resources.StrSetMarginsEllipsis;
            this._setMarginsButton.TranslatesAutoresizingMaskIntoConstraints = false;
            this._setMarginsButton.BezelStyle = NSBezelStyle.Rounded;
            // The selector string must match the Export name on SetMargins; if either is renamed
            // alone, clicking the button no longer reaches the method.
            this._setMarginsButton.Action = new ObjCRuntime.Selector("SetMargins");
            this._setMarginsButton.Target = this;
        }

        private void CreateControls()
        {
            int iSmallFontSize = 25;

            // The page range view model receives the current page selection and page index before
            // PageRangeView is built from it.
            this._viewModel.PageRangeViewModel.SelectedPages = DialogUtilities.GetSelectedPageIndices();
            this._viewModel.PageRangeViewModel.CurrentPageIndex = this._viewModel.CurrentPageIndex;
            _pageRangeView = new PageRangeView(this._viewModel.PageRangeViewModel, iSmallFontSize, true, true);
            _pageRangeView.TranslatesAutoresizingMaskIntoConstraints = false;

            addSummaryOptionsView();
            addPDFOptionsView();
        }

        /// <summary>
        /// Each lambda reads the field that the same statement assigns. This works because the
        /// lambda runs only on a later user change, when the field is already set, and it then
        /// copies the checkmark State into the matching view-model property.
        /// </summary>
        private void addSummaryOptionsView()
        {
            _summaryOptionsView = new NSView();
            _summaryOptionsView.TranslatesAutoresizingMaskIntoConstraints = false;
            _excludeFilteredMarkups = AddNewCheckmarkControl(_summaryOptionsView, Resources.StrExcludeFilteredMarkups, this._viewModel.ExcludeFilteredMarkups,
                (a, b) => { this._viewModel.ExcludeFilteredMarkups = _excludeFilteredMarkups.State; });
            _excludeHiddenColumns = AddNewCheckmarkControl(_summaryOptionsView, Resources.StrExcludeHiddenColumns, this._viewModel.ExcludeHiddenColumns,
                (a, b) => { this._viewModel.ExcludeHiddenColumns = _excludeHiddenColumns.State; });            
        }
        private void addPDFOptionsView()
        {
            int iControlWidth = 300;
            int iSmallFontSize = 17;
            int iComponentWidth = 100;

            this._pdfOptionsView = new NSView();
            _pdfOptionsView.TranslatesAutoresizingMaskIntoConstraints = false;
            _appendToCurrentPDF = AddNewCheckmarkControl(_pdfOptionsView, Resources.StrAppendToCurrentPDF, this._viewModel.AppendToCurrentPDF, 
                (a, b) => { this._viewModel.AppendToCurrentPDF = _appendToCurrentPDF.State; });
            // Appending is offered only when the view model reports that the current PDF can take
            // it.
            _appendToCurrentPDF.Enabled = _viewModel.CanAppendToPDF;            
            _createHyperlinks = AddNewCheckmarkControl(_pdfOptionsView, Resources.StrCreateHyperlinks, this._viewModel.CreateHyperlinks,
                (a, b) => { this._viewModel.CreateHyperlinks = _createHyperlinks.State; });
            // The starting state checks only AppendToCurrentPDF; the "AppendToCurrentPDF"
            // notification later adds the document security check.
            _createHyperlinks.Enabled = this._viewModel.AppendToCurrentPDF;
            _includeTotals = AddNewCheckmarkControl(_pdfOptionsView, Resources.StrIncludeTotals, this._viewModel.IncludeTotals,
                (a, b) => { this._viewModel.IncludeTotals = _includeTotals.State; });
            _includePageContent = AddNewCheckmarkControl(_pdfOptionsView, Resources.StrIncludePageContent, this._viewModel.IncludePageContent,
                (a, b) => { this._viewModel.IncludePageContent = _includePageContent.State; });
            _useCurrentColumnWidths = AddNewCheckmarkControl(_pdfOptionsView, Resources.StrUseCurrentColumnWidths, this._viewModel.UseCurrentColumnWidths,
                (a, b) => { this._viewModel.UseCurrentColumnWidths = _useCurrentColumnWidths.State; });
            // Current column widths only apply to the Table style; the "Style" case keeps this in
            // step when the style changes.
            _useCurrentColumnWidths.Enabled = this._viewModel.Style == PDFSummaryViewModel.StyleEnum.Table;

            _titleField = new BBLabelWithTextField(Resources.StrTitle + ":", new MacUIControls.NativeControlFactory(), iControlWidth, false, iSmallFontSize, false);
            this._titleField.TextField.RefusesFirstResponder = true;
            // Every edit copies the text into the view model, and a "Title" notification writes
            // the view-model value back into the field.
            this._titleField.TextField.Changed += delegate
            {
                this._viewModel.Title = _titleField.TextField.StringValue;
            };
            // Called after the field and its Changed handler exist, so the view model can fill in
            // the title at once.
            _viewModel.UpdateTitle();

            // The handler passed here is empty; selection changes are handled through the Action
            // selector set on the next line, which names the exported StyleChanged method.
            _style = new PopUpButtonLabelView(" " + Resources.StrStyle + ":", delegate (object sender, EventArgs e)
            {
            }, new MacUIControls.NativeControlFactory(), iSmallFontSize, iComponentWidth);
            _style.PopupButton.Action = new ObjCRuntime.Selector("StyleChanged");
            _style.PopupButton.Target = this;
            _style.TranslatesAutoresizingMaskIntoConstraints = false;
            // Item order is Flow then Table, and the index doubles as the StyleEnum integer value
            // both here and in StyleChanged.
            _style.PopupButton.AddItem(new NSString(Resources.StrFlow));
            _style.PopupButton.AddItem(new NSString(Resources.StrTable));
            _style.PopupButton.SelectItem((nint)(int)this._viewModel.Style);

            _preview = new PopUpButtonLabelView(" " + Resources.StrPreview + ":", delegate (object sender, EventArgs e)
            {
            }, new MacUIControls.NativeControlFactory(), iSmallFontSize, iComponentWidth);
            _preview.PopupButton.Action = new ObjCRuntime.Selector("PreviewChanged");
            _preview.PopupButton.Target = this;
            _preview.TranslatesAutoresizingMaskIntoConstraints = false;
            _preview.PopupButton.AddItem(new NSString(Resources.StrSmall));
            _preview.PopupButton.AddItem(new NSString(Resources.StrMedium));
            _preview.PopupButton.AddItem(new NSString(Resources.StrLarge));
            _preview.PopupButton.SelectItem((nint)(int)this._viewModel.Preview);

            _pageSize = new PopUpButtonLabelView(" " + Resources.StrPageSize + ":", delegate (object sender, EventArgs e)
            {
            }, new MacUIControls.NativeControlFactory(), iSmallFontSize, iComponentWidth);
            _pageSize.PopupButton.Action = new ObjCRuntime.Selector("PageSizeChanged");
            _pageSize.PopupButton.Target = this;
            _pageSize.TranslatesAutoresizingMaskIntoConstraints = false;
            // The six items map by index onto PageSizeEnum values, so adding or reordering items
            // must follow the enum order.
            _pageSize.PopupButton.AddItem(new NSString(Resources.StrLetter));
            _pageSize.PopupButton.AddItem(new NSString(Resources.StrTabloid));
            _pageSize.PopupButton.AddItem(new NSString(Resources.StrLegal));
            _pageSize.PopupButton.AddItem(new NSString(Resources.StrExecutive));
            _pageSize.PopupButton.AddItem(new NSString("A4"));
            _pageSize.PopupButton.AddItem(new NSString("A3"));
            _pageSize.PopupButton.SelectItem((nint)(int)this._viewModel.PageSize);

            _orientation = new PopUpButtonLabelView(" " + Resources.StrOrientation + ":", delegate (object sender, EventArgs e)
            {
            }, new MacUIControls.NativeControlFactory(), iSmallFontSize, iComponentWidth);
            _orientation.PopupButton.Action = new ObjCRuntime.Selector("OrientationChanged");
            _orientation.PopupButton.Target = this;
            _orientation.TranslatesAutoresizingMaskIntoConstraints = false;
            _orientation.PopupButton.AddItem(new NSString(Resources.StrPortrait));
            _orientation.PopupButton.AddItem(new NSString(Resources.StrLandscape));
            _orientation.PopupButton.SelectItem((nint)(int)this._viewModel.Orientation);
        }

        [Export("StyleChanged")]
        private void StyleChanged()
        {
            // Casts the selected index to the enum. If the view model then raises "Style", the
            // column widths checkmark is enabled or disabled.
            _viewModel.Style = (PDFSummaryViewModel.StyleEnum)(int)_style.PopupButton.IndexOfSelectedItem;
        }

        [Export("PreviewChanged")]
        private void PreviewChanged()
        {
            _viewModel.Preview = (PDFSummaryViewModel.PreviewEnum)(int)_preview.PopupButton.IndexOfSelectedItem;
        }

        [Export("PageSizeChanged")]
        private void PageSizeChanged()
        {
            _viewModel.PageSize = (SummarySupport.PageSizeEnum)(int)_pageSize.PopupButton.IndexOfSelectedItem;
        }

        [Export("OrientationChanged")]
        private void OrientationChanged()
        {
            _viewModel.Orientation = (SummarySupport.OrientationEnum)(int)_orientation.PopupButton.IndexOfSelectedItem;
        }

        [Export("ContentPaddingChanged")]
        private void ContentPaddingControlChanged()
        {
            // The stepper works in percent and the view model in fractions, so a stepper value of
            // 25 stores 0.25.
            this._viewModel.ContentPadding = this._contentPadding.Stepper.DoubleValue / 100;
        }

        [Export("SetMargins")]
        private void SetMargins()
        {
            // The margins sheet attaches to this dialog's window and edits the view model's
            // MarginsViewModel directly.
            SummaryMarginsDialog marginsDialog = new SummaryMarginsDialog(Resources.StrMargins, this._viewModel.MarginsViewModel);
            marginsDialog.BeginSheet(this.ContentView.Window);
        }

        /// <summary>
        /// Stacks the three sections top to bottom with heights 135, 90 and 350. It then chains the
        /// checkmarks, the title field, the four popups and the padding row inside their
        /// containers, each placed relative to the view above it.
        /// </summary>
        private void LayoutControls()
        {
            int iSectionHeight = 140;

            int iMargin = 1;

            int iVerticalSpacing = 15;
            int iControlWidth = 300;

            int iPDFOptionsSectionY = -3;
            int iPageRangeHeight = 135;
            int iPageRangeLeftMargin = 5;

            int iSummaryOptionsView = 90;
            int iPDFOptionsView = 350;

            int iYOffsetOptions = 18;

            int iTopOffset = 18;
            int iLeftMargin = 23;

            // The sections widen beyond the fixed 280 only when the page range view reports a
            // larger intrinsic width; for example, 320 gives sections 320 wide.
            int iWidth = Math.Max(Width, (int)_pageRangeView.IntrinsicContentSize.Width);

            var pageRange = new LabeledSectionView(Resources.StrPageRange, _pageRangeView, iPageRangeLeftMargin, iSectionHeight, iPDFOptionsSectionY, iWidth, "PageRangeSection");
            var summaryOptions = new LabeledSectionView(Resources.StrSummaryOptions, _summaryOptionsView, iLeftMargin, iSectionHeight, iMargin, iWidth, "SummaryOptionsSection");
            _pdfOptionsSection = new LabeledSectionView(Resources.StrPdfOptions, _pdfOptionsView, iLeftMargin, iSectionHeight, iMargin, iWidth, "PDFOptionsSection");

            AddSectionView(pageRange, iPageRangeHeight);
            AddSectionView(summaryOptions, iSummaryOptionsView);
            AddSectionView(_pdfOptionsSection, iPDFOptionsView);

            this.SplitView.SetComponentHeight(_pageRangeView, iPageRangeHeight);
            this.SplitView.SetComponentHeight(_summaryOptionsView, iSummaryOptionsView);
            this.SplitView.SetComponentHeight(_pdfOptionsView, iPDFOptionsView);

            // TitleField is an inherited member, separate from _titleField, and the split view is
            // placed directly below it.
            AddTopConstraint(this.ContentView, this.SplitView, TitleField, 0);

            this.ContentView.SetPositionFromTop(pageRange, iTopOffset);

            LayoutCheckmarkViews(iVerticalSpacing, iControlWidth);

            int iControlPadding = 20;

            _pdfOptionsSection.AddSubview(_titleField);

            // The title field sits 18 points below the last checkmark, is 22 high and 550 wide
            // (250 + 300), and its left edge is set 318 points left of the PDF options view's left
            // edge.
            AddTopConstraint(_pdfOptionsSection, _titleField, _useCurrentColumnWidths, 18);
            this._pdfOptionsSection.SetComponentHeight(_titleField, 22);
            this._pdfOptionsSection.SetComponentWidth(_titleField, 250 + iControlWidth);
            var thePDFOptionsSectionXConstraint = NSLayoutConstraint.Create(_titleField, NSLayoutAttribute.Left, NSLayoutRelation.Equal, _pdfOptionsView, NSLayoutAttribute.Left, 1, -318);
            _pdfOptionsSection.AddConstraint(thePDFOptionsSectionXConstraint);
            
            // Each popup is chained 18 points below the previous one, starting under the title
            // field; iControlPadding arrives as the component height, 20.
            LayoutPdfOptionsComponent(_style, _titleField, iYOffsetOptions, iControlPadding);
            LayoutPdfOptionsComponent(_preview, _style, iYOffsetOptions, iControlPadding);
            LayoutPdfOptionsComponent(_pageSize, _preview, iYOffsetOptions, iControlPadding);
            LayoutPdfOptionsComponent(_orientation, _pageSize, iYOffsetOptions, iControlPadding);

            LayoutContentPaddingComponent();
        }

        private void LayoutPdfOptionsComponent(NSView pComponent, NSView pComponentAbove, int pTop, int pHeight)
        {
            _pdfOptionsSection.AddSubview(pComponent);
            AddTopConstraint(_pdfOptionsSection, pComponent, pComponentAbove, pTop);
            this._pdfOptionsSection.SetComponentHeight(pComponent, pHeight);
            // Right-aligns every popup row at 179 points inside the right edge of the PDF options
            // view.
            var theConstraint = NSLayoutConstraint.Create(pComponent, NSLayoutAttribute.Right, NSLayoutRelation.Equal, _pdfOptionsView, NSLayoutAttribute.Right, 1, -179);
            _pdfOptionsSection.AddConstraint(theConstraint);
        }

        private void LayoutContentPaddingComponent()
        {
            BBLabel theLabel = new BBLabel(Resources.StrPaddingColon);
            int labelWidth = 50;
            int labelHeight = 20;
            this._pdfOptionsSection.AddSubview(theLabel);
            theLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            this._pdfOptionsSection.SetComponentWidth(theLabel, labelWidth);
            this._pdfOptionsSection.SetComponentHeight(theLabel, labelHeight);
            // The label and stepper are both top-aligned with the Preview row and passed offsets
            // of -30 and -90 relative to it, so they share that row.
            this._pdfOptionsSection.SetPositionToRightOfReference(_preview, theLabel, -30);
            var labelConstraint = NSLayoutConstraint.Create(theLabel, NSLayoutAttribute.Top, NSLayoutRelation.Equal, _preview, NSLayoutAttribute.Top, 1, 0);
            _pdfOptionsSection.AddConstraint(labelConstraint);

            _contentPadding = new BBPercentStepper(new RectangleF(0, 0, labelWidth, labelHeight));
            _contentPadding.Stepper.MinValue = MIN_PADDING;
            _contentPadding.Stepper.MaxValue = MAX_PADDING;
            // The fraction is rounded to two places before scaling, so 0.253 becomes 0.25 and then
            // 25.
            _contentPadding.Stepper.DoubleValue = Math.Round(this._viewModel.ContentPadding, 2) * 100;

            _contentPadding.TextField.Editable = true;
            this._contentPadding.TextField.RefusesFirstResponder = true;
            // The text shows the stepper value truncated to a whole number with a percent sign,
            // for example 25 shows "25%".
            this._contentPadding.TextField.StringValue = ((int)(this._contentPadding.Stepper.DoubleValue)).ToString() + "%";
            _recentPaddingValue = this._contentPadding.Stepper.DoubleValue;
            _contentPadding.TranslatesAutoresizingMaskIntoConstraints = false;
            // Stepper clicks write the stepper value straight to the view model without going
            // through the text.
            this._contentPadding.StepperActivatedAction = () =>
            {
                ContentPaddingControlChanged();
            };
            // Remembers the value in place when typing starts, so unparsable text falls back to
            // it.
            this._contentPadding.TextField.EditingBeganAction = () =>
            {
                _recentPaddingValue = this._contentPadding.Stepper.DoubleValue;
            };
            this._contentPadding.TextField.CompletionAction = ContentPaddingEndEditing;

            _pdfOptionsSection.AddSubview(_contentPadding);
            this._pdfOptionsSection.SetComponentWidth(_contentPadding, labelWidth);
            this._pdfOptionsSection.SetComponentHeight(_contentPadding, labelHeight);
            this._pdfOptionsSection.SetPositionToRightOfReference(_preview, _contentPadding, -90);
            var paddingConstraint = NSLayoutConstraint.Create(_contentPadding, NSLayoutAttribute.Top, NSLayoutRelation.Equal, _preview, NSLayoutAttribute.Top, 1, 0);
            _pdfOptionsSection.AddConstraint(paddingConstraint);
        }

        /// <summary>
        /// Removes one trailing percent sign, parses the rest and clamps it to 10–90, or falls back
        /// to _recentPaddingValue when parsing fails. For example, "45.7%" shows "45%", while the
        /// stepper keeps 45.7 and the view model gets 0.457. "abc" restores the remembered value,
        /// and "5" becomes 10, then 0.1.
        /// </summary>
        private void ContentPaddingEndEditing()
        {
            double enteredDouble;
            string enteredText = this._contentPadding.TextField.StringValue;
            if (enteredText.EndsWith("%"))
            {
                enteredText = enteredText.Substring(0, enteredText.Length - 1); // remove the '%'
            }
            if (double.TryParse(enteredText, out enteredDouble))
            {
                if (enteredDouble < MIN_PADDING) { enteredDouble = MIN_PADDING; }
                if (enteredDouble > MAX_PADDING) { enteredDouble = MAX_PADDING; }
            }
            else
            {
                enteredDouble = _recentPaddingValue;
            }
            this._contentPadding.TextField.StringValue = ((int)(enteredDouble)).ToString() + "%";
            this._contentPadding.Stepper.DoubleValue = enteredDouble;
            this._viewModel.ContentPadding = enteredDouble / 100;
        }

        /// <summary>
        /// In each container, the first checkmark is pinned to the top and every later one sits
        /// pVerticalSpacing below the previous one. The title field is chained under the last
        /// checkmark, so the order here sets the order on screen.
        /// </summary>
        private void LayoutCheckmarkViews(int pVerticalSpacing, int pWidth)
        {
            var excludeFilteredMarkupsSummaryConstraint = NSLayoutConstraint.Create(_excludeFilteredMarkups, NSLayoutAttribute.Top, NSLayoutRelation.Equal, _summaryOptionsView, NSLayoutAttribute.Top, 1, 0);
            this._summaryOptionsView.AddConstraint(excludeFilteredMarkupsSummaryConstraint);
            AddTopConstraint(_summaryOptionsView, _excludeHiddenColumns, _excludeFilteredMarkups, pVerticalSpacing);
            LayoutComponent(_summaryOptionsView, 0, pWidth, "_excludeHiddenColumns", _excludeHiddenColumns);

            var appendToCurrentFilteredMarkupsPDFConstraint = NSLayoutConstraint.Create(_appendToCurrentPDF, NSLayoutAttribute.Top, NSLayoutRelation.Equal, _pdfOptionsView, NSLayoutAttribute.Top, 1, 0);
            this._pdfOptionsView.AddConstraint(appendToCurrentFilteredMarkupsPDFConstraint);
            AddTopConstraint(_pdfOptionsView, _createHyperlinks, _appendToCurrentPDF, pVerticalSpacing);
            AddTopConstraint(_pdfOptionsView, _includeTotals, _createHyperlinks, pVerticalSpacing);
            AddTopConstraint(_pdfOptionsView, _includePageContent, _includeTotals, pVerticalSpacing);
            AddTopConstraint(_pdfOptionsView, _useCurrentColumnWidths, _includePageContent, pVerticalSpacing);
        }

        private bool SecurityAllowsAppending()
        {
            // The && stops the security flags from being read when no document is active.
            return AApplicationBase.Core.ActiveDocumentContext != null && AApplicationBase.Core.ActiveAnnotationsStateProvider.DocSecurityFlags.CanEdit;
        }
    }
}
