/*
 * Base panel for the add and edit layer dialogs, bound to a BaseLayerViewModel. InitDisplay builds
 * four stacked rows: document name, page range, layer name and colour. Subclasses must call it
 * before RunModal, because RunModal and the OK handlers read the controls and the page range model
 * that it creates. RunModal subscribes to the view model's PropertyChanged, which subclasses can
 * handle by overriding HandlePropertyChanged. Dispose removes that subscription and the layer-name
 * editing handler. Edits to the name field are validated when editing ends, but they are only
 * copied into the view model by subclass code.
 */
using System;
using System.ComponentModel;
using Mirilix.Apple.PDF;
using Mirilix.Apple.Resources;
using PlatformCommon;
using AppKit;
using CoreGraphics;
using Foundation;
using MacUIControls;

namespace Mac.Common
{
	public class BaseOverlayLayerDialog : BBPanel
    {
        /// <summary>
        /// Protected so subclasses can read the page range, colour and name values when OK is
        /// pressed.
        /// </summary>
        protected PageRangeViewModel _pageRangeViewModel;
        protected PageRangeView _pageRangeView;
        protected NSColorWell _colorWell;
        protected NSTextField _layerNameField;

        readonly BaseLayerViewModel _viewModel;

        public BaseOverlayLayerDialog(BaseLayerViewModel pViewModel)
            : base(pViewModel.Title)
        {
            _viewModel = pViewModel;
        }

        public override void RunModal()
        {
            // The subscription is made here rather than in the constructor and is removed in
            // Dispose.
            _viewModel.PropertyChanged += HandlePropertyChanged;

            base.RunModal();
        }

        virtual protected void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        protected void InitDisplay()
        {
            // Must run before CreatePageSelectionView, which passes this model to the page range
            // view. It starts on page index 0 with the pages currently selected elsewhere in the
            // application.
            _pageRangeViewModel = new PageRangeViewModel(_viewModel.PageCount) { CurrentPageIndex = 0, SelectedPages = DialogUtilities.GetSelectedPageIndices() };

            var fileDisplay = CreateFileLabelView();
            ContentView.AddSubview(fileDisplay);
            // Row heights are 50, 120, 50 and 75 points, and every row spans the full panel width.
            ConstraintUtilities.SetComponentHeight(ContentView, fileDisplay, 50);
            ConstraintUtilities.SetComponentWidth(ContentView, fileDisplay, Width);

            var pageSelectionField = CreatePageSelectionView();
            ContentView.AddSubview(pageSelectionField);
            ConstraintUtilities.SetComponentHeight(ContentView, pageSelectionField, 120);
            ConstraintUtilities.SetComponentWidth(ContentView, pageSelectionField, Width);

            var layerNameField = CreateLayerNameView();
            ContentView.AddSubview(layerNameField);
            ConstraintUtilities.SetComponentHeight(ContentView, layerNameField, 50);
            ConstraintUtilities.SetComponentWidth(ContentView, layerNameField, Width);

            var colorWellField = CreateColorWellView();
            ContentView.AddSubview(colorWellField);
            ConstraintUtilities.SetComponentHeight(ContentView, colorWellField, 75);
            ConstraintUtilities.SetComponentWidth(ContentView, colorWellField, Width);

            // Rows stack top to bottom: document, pages, layer name, colour.
            LayoutViewBelowTitle(fileDisplay);
            LayoutViewBelowView(ContentView, pageSelectionField, fileDisplay);
            LayoutViewBelowView(ContentView, layerNameField, pageSelectionField);
            LayoutViewBelowView(ContentView, colorWellField, layerNameField);
        }
            
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _viewModel.PropertyChanged -= HandlePropertyChanged;

                // The field exists only if InitDisplay ran, so the handler is detached only then.
                if (_layerNameField != null)
                {
                    _layerNameField.EditingEnded -= LayerNameEditingHandler;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The 450-point width is used by every row in InitDisplay.
        /// </summary>
        protected override int Width
        {
            get { return 450; }
        }

        NSView CreatePageSelectionView()
        {
            var box = new NSView();
            box.TranslatesAutoresizingMaskIntoConstraints = false;

            // Offers the Current radio option but not the Selected one.
            _pageRangeView = new OverlayPageRangeView(_pageRangeViewModel, 30, true, false);
            _pageRangeView.TranslatesAutoresizingMaskIntoConstraints = false;

            var label = CreateLabel(box, Resources.StrPageRange);

            box.AddSubview(_pageRangeView);
            box.AddSubview(label);

            var views = NSDictionary.FromObjectsAndKeys(new NSView[] { _pageRangeView, label }, new[] { "pages", "label" });
            // The label is pinned to the left with a 15-point gap to the page range view, which
            // fills the rest of the row and its full height.
            box.AddConstraints(NSLayoutConstraint.FromVisualFormat("H:|[label]-15-[pages]|", 0, null, views));
            box.AddConstraints(NSLayoutConstraint.FromVisualFormat("V:|-4-[label]", 0, null, views));
            box.AddConstraints(NSLayoutConstraint.FromVisualFormat("V:|[pages]|", 0, null, views));
            return box;
        }

        NSView CreateFileLabelView()
        {
            var box = new NSView();
            box.TranslatesAutoresizingMaskIntoConstraints = false;
            var documentTitleLabel = new BBLabel(_viewModel.DocumentName);
            documentTitleLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            var label = CreateLabel(box, Resources.StrDocument);

            box.AddSubview(documentTitleLabel);
            box.AddSubview(label);

            var views = NSDictionary.FromObjectsAndKeys(new NSView[] { documentTitleLabel, label }, new[] { "file", "label" });
            // A 40-point trailing margin keeps the file name away from the panel edge.
            box.AddConstraints(NSLayoutConstraint.FromVisualFormat("H:|[label]-15-[file]-40-|", 0, null, views));
            box.AddConstraints(NSLayoutConstraint.FromVisualFormat("V:|-10-[label]", 0, null, views));
            box.AddConstraints(NSLayoutConstraint.FromVisualFormat("V:|-12-[file]", 0, null, views));
            return box;
        }

        NSView CreateLayerNameView()
        {
            var box = new NSView();
            box.TranslatesAutoresizingMaskIntoConstraints = false;
            _layerNameField = new NSTextField();
            _layerNameField.TranslatesAutoresizingMaskIntoConstraints = false;
            _layerNameField.StringValue = _viewModel.LayerName;
            _layerNameField.EditingEnded += LayerNameEditingHandler;
            var label = CreateLabel(box, Resources.StrLayer);

            box.AddSubview(_layerNameField);
            box.AddSubview(label);

            var views = NSDictionary.FromObjectsAndKeys(new NSView[] { _layerNameField, label }, new[] { "layer", "label" });
            box.AddConstraints(NSLayoutConstraint.FromVisualFormat("H:|[label]-15-[layer]-40-|", 0, null, views));
            box.AddConstraints(NSLayoutConstraint.FromVisualFormat("V:|-14-[label]", 0, null, views));
            box.AddConstraints(NSLayoutConstraint.FromVisualFormat("V:|-10-[layer]", 0, null, views));

            return box;
        }

        NSView CreateColorWellView()
        {
            var box = new NSView();
            box.TranslatesAutoresizingMaskIntoConstraints = false;
            _colorWell = new NSColorWell();
            // Taken from the view model once, when the row is built.
            _colorWell.Color = NSColor.FromCGColor(_viewModel.Color);
            _colorWell.TranslatesAutoresizingMaskIntoConstraints = false;
            var label = CreateLabel(box, Resources.StrColor);

            box.AddSubview(_colorWell);
            box.AddSubview(label);

            var views = NSDictionary.FromObjectsAndKeys(new NSView[] { _colorWell, label }, new[] { "color", "label" });
            // Labels are fixed at 100 points wide to line up with RightJustifyToPosition in
            // CreateLabel; the colour well is fixed at 25 by 25.
            box.AddConstraints(NSLayoutConstraint.FromVisualFormat("H:|[label(==100)]-15-[color(==25)]", 0, null, views));
            box.AddConstraints(NSLayoutConstraint.FromVisualFormat("V:|-13-[label]", 0, null, views));
            box.AddConstraints(NSLayoutConstraint.FromVisualFormat("V:|-10-[color(==25)]", 0, null, views));
            return box;
        }

        /// <summary>
        /// Appends a colon to the title and right-aligns the label in bold 12-point text, so all
        /// row labels end at the same x position.
        /// </summary>
        static BBLabel CreateLabel(NSView pContainer, string pTitle)
        {
            var label = new BBLabel(pTitle + ":");
            label.Font = NSFont.BoldSystemFontOfSize(12);
            label.TranslatesAutoresizingMaskIntoConstraints = false;
            label.Alignment = NSTextAlignment.Right;

            ConstraintUtilities.RightJustifyToPosition(pContainer, label, 100);
            return label;
        }

        void LayerNameEditingHandler(object sender, EventArgs e)
        {
            // Only updates ValidLayerName; LayerName itself is not changed here.
            _viewModel.ValidateLayerName(_layerNameField.StringValue);
        }

        /// <summary>
        /// Page range view whose custom-range field shows black label text and starts from the
        /// model's current custom range.
        /// </summary>
        protected class OverlayPageRangeView : PageRangeView
        {
            public OverlayPageRangeView(PageRangeViewModel pViewModel, int pRadioButtonHeight = 30, bool pHasCurrentRadio = false, bool pHasSelectedRadio = false)
                : base(pViewModel, pRadioButtonHeight, pHasCurrentRadio, pHasSelectedRadio)
            {
            }

            protected override CustomRangeField CreatePageRangeField()
            {
                var field = new CustomRangeField(this);
                field.Label.TextColor = NSColor.Black;
                field.TranslatesAutoresizingMaskIntoConstraints = false;
                // The placeholder shows the full range, for example "1-12" for a 12-page document.
                field.TextField.PlaceholderString = string.Format("1-{0}", ViewModel.MaxPages);
                field.TextField.StringValue = ViewModel.CustomRange;
                return field;
            }
        }
    }
}
