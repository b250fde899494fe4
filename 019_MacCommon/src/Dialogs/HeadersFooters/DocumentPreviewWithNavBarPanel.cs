using Mirilix.Core.Framework;
using ValviDor.Model;
using Mirilix.Core.Application;
using ValviDor.Model.PDF;
using Mirilix.PDF.UI;
using Mirilix.PDF;
using Mirilix.PDF.Util;

using AppKit;
using CoreGraphics;
using Mirilix.PDF.Types;
using Mirilix.PDF.Datatypes;
using Mirilix.PDF.Annotations;
using AppKit;
using Foundation;
using ObjCRuntime;
using MacUIControls;
using PlatformCommon;
using PlatformCommon.HeaderFooter;

namespace Mac.Common.Dialogs.HeadersFooters
{
    /// <summary>
    /// Panel that has both the document preview and the navigation bar in it.
    /// </summary>
    public class DocumentPreviewWithNavBarPanel : NSView
    {
        /// <summary>
        /// Panel layout: the "Preview" label sits at the left and the file name is centred above
        /// the preview, with the navigation bar centred below the preview.
        /// </summary>
        public const int LABEL_HEIGHT = 22;

        /// <summary>
        /// Long file names are truncated in the middle to this many characters, so that both the
        /// start and the extension stay visible.
        /// </summary>
        public const int MAX_DOC_LABEL_CHARACTERS = 40;

        public const int PADDING_BETWEEN_LABEL_AND_NAVBAR = 6;

        public const int LABEL_POSITION_FROM_TOP = 10;

        public const int NAV_BAR_VERTICAL_SPACING = 4;

        /// <summary>
        /// The ViewModel
        /// </summary>
        private DocumentPreviewViewModel _viewModel;

        /// <summary>
        /// Gets the document preview references
        /// </summary>
        public DocumentPreviewPanel PreviewPanel
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the navigation bar.
        /// </summary>
        public HeaderFooterNavBar NavBar
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the document label that is used on the left side of the preview panel.
        /// </summary>
        public NSTextField DocLabel
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the preview label that is used on the right side of the preview panel.
        /// </summary>
        public NSTextField PreviewLabel
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the height that the text panel wants to be at.
        /// </summary>
        public int Height
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the width that the text panel wants to be at.
        /// </summary>
        public int Width
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the nav bar horizontal position.
        /// </summary>
        public int NavBarHorizontalPosition
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the document label horizontal position.
        /// </summary>
        public int DocLabelHorizontalPosition
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the width of the doc label according to the width of the string
        /// displayed inside.
        /// </summary>
        /// <value>The width of the doc label.</value>
        public int DocLabelWidth
        {
            // Width of the truncated name measured in the system font, which the label's text uses
            // by default.
            get
            {
                return (int)DocFileName.MeasureText(NSFont.SystemFontOfSize(NSFont.SystemFontSize)).Width;
            }
        }

        /// <summary>
        /// Gets the file name of the document
        /// </summary>
        /// <value>The name of the document.</value>
        public string DocFileName
        {
            get;
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentPreviewWithNavBarPanel"/> class.
        /// </summary>
        /// <param name="pViewModel">The view model to be contained inside of this view.</param>
        public DocumentPreviewWithNavBarPanel(DocumentPreviewViewModel pViewModel)
        {
            TranslatesAutoresizingMaskIntoConstraints = false;

            _viewModel = pViewModel;

            // DocFileName must be set before AddComponents, because that method measures it to
            // centre the label.
            DocFileName = System.IO.Path.GetFileName(_viewModel.DocItem.Document.FileName).TruncateMiddle(MAX_DOC_LABEL_CHARACTERS);

            AddComponents();

            LayoutComponents();
        }

        /// <summary>
        /// Adds the components of the panel.
        /// </summary>
        private void AddComponents()
        {
            PreviewPanel = new DocumentPreviewPanel(_viewModel);
            NavBar = new HeaderFooterNavBar(_viewModel);
            // Preferred total height: preview, navigation bar, label, label top offset and bar
            // spacing.
            Height = PreviewPanel.Height + NavBar.Height + LABEL_HEIGHT + LABEL_POSITION_FROM_TOP + NAV_BAR_VERTICAL_SPACING;
            Width = PreviewPanel.Width;
            // Centres the navigation bar under the preview. For example, with a 400 point preview
            // and the 204 point bar, the position is 200 - 102 = 98.
            NavBarHorizontalPosition = (int)(PreviewPanel.Width / 2f - NavBar.Width / 2f);
            DocLabelHorizontalPosition = (int)(PreviewPanel.Width / 2f - DocLabelWidth / 2f);

            DocLabel = new NSTextField();
            DocLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            DocLabel.StringValue = DocFileName;
            DocLabel.BackgroundColor = NSColor.Clear;
            DocLabel.Editable = false;
            DocLabel.Bordered = false;
            DocLabel.UsesSingleLineMode = true;
            AddSubview(DocLabel);

            PreviewLabel = new NSTextField();
            PreviewLabel.Font = NSFont.BoldSystemFontOfSize(11.5f);
            PreviewLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            PreviewLabel.StringValue = Mirilix.Apple.Resources.Resources.StrPreview;
            PreviewLabel.BackgroundColor = NSColor.Clear;
            PreviewLabel.Editable = false;
            PreviewLabel.Bordered = false;
            PreviewLabel.UsesSingleLineMode = true;
            AddSubview(PreviewLabel);
            // The preview panel and navigation bar must be subviews before LayoutComponents adds
            // constraints relating them to this view.
            AddSubview(PreviewPanel);
            AddSubview(NavBar);
        }

        /// <summary>
        /// Lays out the components.
        /// </summary>
        private void LayoutComponents()
        {
            ConstraintUtilities.SetComponentHeight(this, PreviewLabel, LABEL_HEIGHT);
            // Sized with the bold system font at the default size, while the label draws at 11.5
            // points, so there is some spare room.
            ConstraintUtilities.SetComponentWidth(this, PreviewLabel, (int)Mirilix.Apple.Resources.Resources.StrPreview.MeasureText(NSFont.BoldSystemFontOfSize(NSFont.SystemFontSize)).Width);
            ConstraintUtilities.SetPositionFromLeft(this, PreviewLabel, 0);
            ConstraintUtilities.SetPositionFromTop(this, PreviewLabel, LABEL_POSITION_FROM_TOP);

            ConstraintUtilities.SetComponentHeight(this, DocLabel, LABEL_HEIGHT);
            ConstraintUtilities.SetComponentWidth(this, DocLabel, DocLabelWidth);
            ConstraintUtilities.SetPositionFromLeft(this, DocLabel, DocLabelHorizontalPosition);
            ConstraintUtilities.SetPositionFromTop(this, DocLabel, LABEL_POSITION_FROM_TOP);

            ConstraintUtilities.SetComponentHeight(this, PreviewPanel, PreviewPanel.Height);
            ConstraintUtilities.SetComponentWidth(this, PreviewPanel, PreviewPanel.Width);
            // Placed 32 points from the top, which is the label offset of 10 plus the label height
            // of 22.
            ConstraintUtilities.SetPositionFromTop(this, PreviewPanel, 32);

            ConstraintUtilities.SetComponentHeight(this, NavBar, NavBar.Height);
            ConstraintUtilities.SetComponentWidth(this, NavBar, NavBar.Width);
            ConstraintUtilities.SetPositionFromLeft(this, NavBar, NavBarHorizontalPosition);
            ConstraintUtilities.SetPositionBelowReference(this, PreviewPanel, NavBar, NAV_BAR_VERTICAL_SPACING);
        }
    }
}
