/*
 * Renders a preview of one document page with the current header/footer applied. Each draw wraps
 * the current Core Graphics context in a PDF graphics object and fills the frame. It then lazily
 * creates a drawer sized to the frame and hands it the page at the view model's page index, the
 * current header/footer and the fit setting. View-model changes request a repaint, and changes
 * that affect the page itself also flag the drawer to re-render its page image.
 */
using System;
using System.ComponentModel;

using CoreGraphics;
using AppKit;
using Foundation;

using Mirilix.PDF;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.Apple.PDF;

using PlatformCommon;
using PlatformCommon.HeaderFooter;
using PlatformCommon.Support.HeaderFooter;

using Mirilix.PDF.Dependencies;

using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModel;

namespace Mac.Common.Dialogs.HeadersFooters
{
    public class DocumentPreviewPanel : NSView
    {
		public int Height { get; set; }
		public int Width { get; set; }

		public const int POSITION_FROM_TOP = 4;
		public const int POSITION_FROM_LEFT = 0;
		public const int PANEL_HEIGHT = 300;
		public const int PANEL_WIDTH = 520;

		private DocumentPreviewViewModel _viewModel;
        private HeaderFooterPreviewDrawer _drawer;
		private readonly IPDFGraphicsFactory _pdfGraphicsFactory;

		public DocumentPreviewPanel(DocumentPreviewViewModel pViewModel)
		{
			_viewModel = pViewModel;
			this.TranslatesAutoresizingMaskIntoConstraints = false;
			Height = PANEL_HEIGHT;
			Width = PANEL_WIDTH;

			CreateComponents();
			SetLayoutConstraints();
			_viewModel.PropertyChanged += ViewModel_PropertyChanged;
            _pdfGraphicsFactory = PDFFactory.Worker.CreatePDFGraphicsFactory();
		}

		public override void DrawRect(CoreGraphics.CGRect dirtyRect)
		{
            try
            {
                // The context is taken from NSGraphicsContext.CurrentContext during this draw, so
                // the PDF graphics wrapper is built anew on every call rather than kept in a
                // field.
                var context = NSGraphicsContext.CurrentContext.GraphicsPort;
                var pdfGraphics = new PDFGraphicsCG(_pdfGraphicsFactory, context);

                // This covers the whole view from its origin, not just dirtyRect, so every redraw
                // repaints the full panel.
                var rect = new CGRect(0f, 0f, Frame.Width, Frame.Height);

                // Solid blue (RGB 0, 0, 1) fills the panel behind the page preview.
                context.SetFillColor(new CGColor(0f, 0f, 1f));
                context.FillRect(rect);

                if (_drawer == null)
                {
                    // The drawer takes the frame size only at first draw, and later frame changes
                    // do not resize it.
                    _drawer = new HeaderFooterPreviewDrawer((int)Frame.Width, (int)Frame.Height);
                }                
                
                // CurrentPageIndex must lie within the document's Pages. Any exception in this
                // block is caught below, and the draw then ends with only what was painted so far.
                _drawer.SetPage(_viewModel.DocItem.Document.Pages[_viewModel.CurrentPageIndex], _viewModel.CurrentHeaderFooter);
                _drawer.FitContent = _viewModel.FitContentInMargins;
                _drawer.Draw(pdfGraphics);
            }
            catch (Exception e)
            {
            }
		}

		private void CreateComponents()
		{			
		}

		private void SetLayoutConstraints()
		{			
		}

        void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // A header/footer edit only changes what is drawn over the page, so the page image
                // is not flagged here and only a repaint is requested.
                case "CurrentHeaderFooter":
                    {
                        this.NeedsDisplay = true;
                        break;
                    }
                case "DocItem":
                case "CurrentPageIndex":
                case "FitContentInMargins":
                    {
                        // These changes alter the page image itself. Before the first draw
                        // _drawer is null and the image is rendered then anyway.
                        if (_drawer != null)
                            _drawer.NeedToRedrawPageImage = true;
                        this.NeedsDisplay = true;
                        break;
                    }
            }
        }
    }
}
