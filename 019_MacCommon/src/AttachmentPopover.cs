/*
 * Shows a transient popover pinned to a file attachment annotation, with a file name label, open
 * and save buttons and, for image files, a preview. ShowPopoverForAnnotation extracts the
 * attachment to a temporary file, loads it as an image when its extension is supported, builds the
 * popover and shows it against a one-point anchor derived from the annotation's page rectangle.
 * Build sizes the preview, creates the subviews, applies one of two constraint sets and installs
 * everything through a view controller. Build must run before Show, because Build is where
 * ContentViewController gets set. OpenDocument, reached by a double click, opens the active
 * annotation's attachment and closes the popover.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AppKit;
using Mirilix.Apple.PDF;
using Mirilix.Apple.Resources;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Framework;
using CoreGraphics;
using Foundation;
using MacUIControls;
using PlatformCommon;
using PlatformCommon.Support;

namespace Mac.Common
{
    /// <summary>
    /// The constructor only stores its inputs and builds no content; ShowPopoverForAnnotation
    /// creates, builds and shows instances.
    /// </summary>
    public class AttachmentPopover : NSPopover
    {
        #region Fields
        public const float MIN_WIDTH = 220;			//Minimum width.
        public const float INITIAL_HEIGHT = 50;		//The original height of the popover before anything is added.
        /// <summary>
        /// Used only when a preview image exists, where it is added once to the content view's
        /// frame height.
        /// </summary>
        public const float HEIGHT_ADJUSTMENT = 70;  //How much height we need to add on for each content element of the popover.
        public const float HEIGHT_OFFSET = 30;		//An offset to adjust the final height of the popover once it has been built.
        public const float MAX_DIMENSION = 250;		//The maximum dimension of the image in either direction.
        /// <summary>
        /// Source of the active annotation in OpenDocument, and passed to the save button.
        /// </summary>
        private IDocumentContextCore m_oDocumentContext;
        private NSImage m_oImage;					//The image shown while expanded.
        /// <summary>
        /// Bounds both sides of the scaled preview in Build; ShowPopoverForAnnotation passes
        /// MAX_DIMENSION.
        /// </summary>
        private float m_fMaxDimension;				//The maximum dimension of the popover in either direction.
        /// <summary>
        /// Supplies the file name for the label; OpenDocument reads the context's active annotation
        /// instead of this field.
        /// </summary>
        private AnnotationFileAttachment m_oAnnotation;         //The annotation

        public AttachmentPopover(IDocumentContextCore pDocumentContext, NSImage pImage, float pMaxDimension, AnnotationFileAttachment pAnnotation)
        {
            m_oDocumentContext = pDocumentContext;
            m_oImage = pImage;
            m_fMaxDimension = pMaxDimension;
            m_oAnnotation = pAnnotation;
            // Transient popovers close when the user interacts outside them.
            Behavior = NSPopoverBehavior.Transient;
        }
        #endregion

        #region Methods
        public override void MouseDown(NSEvent e)
        {
            nint clickCount = e.ClickCount;
            // Only a double click acts, and the base MouseDown is not called, so every other click
            // is ignored here.
            if (clickCount == 2)
            {
                OpenDocument();
            }
        }

        public static void ShowPopoverForAnnotation(IDocumentContextCore pDocumentContext,nfloat pFrameHeight, NSView pDocumentView, AnnotationFileAttachment pAnnotation)
        {
            FileAttachment fileAttachment = pAnnotation.FileAttachment;
            // Without an attachment no popover is shown.
            if (fileAttachment == null)
            {
                return;
            }
            string tempFilename = fileAttachment.GetTempFileName();
            // The extension is lower-cased before the lookup, so the comparison uses its
            // lower-case form.
            string extension = Path.GetExtension(tempFilename).ToLower();
            NSImage image = null;
            // Short-circuit order matters: extraction happens only for supported extensions, and
            // an image is created only when extraction succeeds and the file exists; otherwise
            // image stays null and the popover shows just the label and buttons.
            if (ImageUtilities.SUPPORTED_EXTENSIONS.Contains(extension) && fileAttachment.ExtractFileTo(tempFilename) && File.Exists(tempFilename))
            {
                image = new NSImage(tempFilename);
            }
            AttachmentPopover popover = new AttachmentPopover(pDocumentContext, image, MAX_DIMENSION, pAnnotation);
            // Build has to come before Show so the popover has content when it appears.
            popover.Build();
            //Create a CGRect that basically says show the popover on this point, which is the top-left corner of the annotation.
            CGRect r = pDocumentContext.DocumentCanvas.PDFToScreen(pAnnotation.Rect).ToRect();
            nfloat heightOffset = HEIGHT_OFFSET;
            // Example: frame height 800, annotation Y 100 and height 20 gives 800 - 30 - 100 - 20
            // = 650.
            r.Y = pFrameHeight - heightOffset - r.Y - r.Height; //PDF rectangles are specified from the bottom-left of the page up, so re-orient the rectangle.
            // A preview anchors at the annotation's centre, while the no-image case uses a small
            // fixed nudge.
            IconType type = image == null ? IconType.FixedSize : IconType.Scalable;
            AdjustPopoverRectangle(type, ref r);
            // MaxYEdge places the popover against the top edge of the one-point anchor rectangle.
            popover.Show(r, pDocumentView, NSRectEdge.MaxYEdge);
        }

        /// <summary>
        /// Shrinks the annotation rectangle to a 1x1 anchor. FixedSize moves the origin by (3, 8);
        /// Scalable moves it to the centre, so (100, 650, 40, 20) becomes (120, 660, 1, 1).
        /// </summary>
        private static void AdjustPopoverRectangle(IconType pType, ref CGRect pRect)
        {
            if (pType == IconType.FixedSize)
            {
                pRect.X += 3;
                pRect.Y += 8;
            }
            else {
                pRect.X += pRect.Width / 2;
                pRect.Y += pRect.Height / 2;
            }
            pRect.Width = 1;
            pRect.Height = 1;
        }

        /// <summary>
        /// Opens the attachment of the context's active annotation, not of m_oAnnotation. If that
        /// annotation is not a file attachment, nothing opens, but the popover still closes.
        /// </summary>
        public void OpenDocument()
        {
            Annotation result = m_oDocumentContext.ActiveAnnotation;
            AnnotationFileAttachment fileAttachmentAnnotation = result as AnnotationFileAttachment;
            if (fileAttachmentAnnotation != null)
            {
                FileAttachment FileAttachment = fileAttachmentAnnotation.FileAttachment;
                FileAttachment.OpenDocument();
            }
            Close();
        }

        /// <summary>
        /// Sizes the preview to fit within m_fMaxDimension while keeping its aspect ratio. For
        /// example, 500x300 gives a ratio of 0.6 and becomes 250x150, and 300x600 gives 0.5 and
        /// becomes 125x250. Widths are then raised to at least MIN_WIDTH, so the 125 becomes 220
        /// without rescaling the height. Without an image the size starts at 250x50.
        /// </summary>
        private void Build()
        {
            //Figure out what the maximum size should be, and if we have an image, what the size should be.
            nfloat imageWidth = m_fMaxDimension;
            nfloat imageHeight = INITIAL_HEIGHT;
            if (m_oImage != null)
            {
                imageWidth = m_oImage.Size.Width;
                imageHeight = m_oImage.Size.Height;
                if (imageWidth > m_fMaxDimension || imageHeight > m_fMaxDimension)
                {
                    nfloat aspectRatio;
                    if (imageWidth > imageHeight)
                    {
                        aspectRatio = imageHeight / imageWidth;
                        imageWidth = m_fMaxDimension;
                        imageHeight = imageWidth * aspectRatio;
                    }
                    else {
                        aspectRatio = imageWidth / imageHeight;
                        imageHeight = m_fMaxDimension;
                        imageWidth = imageHeight * aspectRatio;
                    }
                }				
            }

            // The minimum width applies in both cases; without an image the width is already 250.
            if (imageWidth < MIN_WIDTH)
            {
                imageWidth = MIN_WIDTH;
            }

            //The content view is just to contain all the other views.
            NSView contentView = new NSView();
            NSImageView imageView = null;
            // When a preview exists, the plain content view is replaced by one whose frame is
            // sized to the image plus the extra height.
            if (m_oImage != null)
            {
                imageView = new NSImageView();
                imageView.TranslatesAutoresizingMaskIntoConstraints = false;
                imageView.Image = m_oImage;
                // For a 250x150 preview the frame is 250 wide and 150 + 70 = 220 tall.
                CGRect imageViewRect = new CGRect(0, 0, imageWidth, imageHeight + HEIGHT_ADJUSTMENT);
                contentView = new NSView(imageViewRect);
                contentView.TranslatesAutoresizingMaskIntoConstraints = false;
                contentView.AddSubview(imageView);
            }

            //Create the label and shorten the file name so it fits horizontally. We don't want the text to wrap.
            BBLabel titleLabel = null;
            string fileName = m_oAnnotation.FileName.ToString();
            // Names longer than 31 characters are shortened to their two ends joined by an
            // ellipsis.
            fileName = FixStringSize(fileName, 31);
            titleLabel = new BBLabel(fileName);
            titleLabel.Font = NSFont.SystemFontOfSize(12);
            titleLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            contentView.AddSubview(titleLabel);

            ButtonStripView buttonStrip = new ButtonStripView(ButtonLayoutTypeEnum.BottomAligned);
            buttonStrip.TranslatesAutoresizingMaskIntoConstraints = false;

            //Then the open and save buttons.
            NSButton btnOpen = new OpenAttachmentButton(this);
            btnOpen.TranslatesAutoresizingMaskIntoConstraints = false;

            NSButton btnSave = new SaveAttachmentButton(m_oDocumentContext);
            btnSave.TranslatesAutoresizingMaskIntoConstraints = false;

            List<NSButton> buttons = new List<NSButton>();
            buttons.Add(btnOpen);
            buttons.Add(btnSave);
            // The strip gets the open button first, then the save button.
            buttonStrip.SetButtons(buttons);
            contentView.AddSubview(buttonStrip);

            //Add constraints for the label and buttons
            if (m_oImage == null)
            {
                // The two constraint sets differ: the no-image set stacks the label above the
                // buttons, and the image set places the image between them.
                AddConstraintsNoImage(contentView, titleLabel, buttonStrip, imageWidth);
            }
            else
            {
                AddConstraintsWithImage(contentView, titleLabel, buttonStrip, imageView, imageWidth, imageHeight);
            }

            NSViewController controller = new NSViewController();

            controller.View = contentView;
            // Assigning ContentViewController is what gives the popover its content view.
            ContentViewController = controller;
            return;
        }

        /// <summary>
        /// Stacks the label over the button strip. Constraints built with multiplier 0 ignore the
        /// parent's size and reduce to their constant, so the label is 25 tall and the buttons are
        /// pWidth wide and 60 tall. The buttons sit 5 above the parent's bottom, and the label is
        /// 25 from the left.
        /// </summary>
        private void AddConstraintsNoImage(NSView pParentView, NSView pLabelView, NSView pButtonView, nfloat pWidth)
        {
            //Make the two views pull together to create the buttons, the label will need to expand to whatever the buttons want to do
            ConstraintUtilities.ApplyEqualWidthConstraint(pParentView, pLabelView, pButtonView);
            ConstraintUtilities.ApplyEqualHeightConstraint(pParentView, pLabelView, pButtonView);
            //Give the label a fixed height.
            NSLayoutConstraint labelHeightConstraint = NSLayoutConstraint.Create(pLabelView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, pParentView, NSLayoutAttribute.Height, 0, 25);
            pParentView.AddConstraint(labelHeightConstraint);

            NSMutableDictionary views = NSMutableDictionary.FromObjectsAndKeys(new NSObject[] { pLabelView, pButtonView }, new NSObject[] { new NSString("label"), new NSString("buttons") });
            // The visual format pins the label to the top, puts the buttons directly under it and
            // runs the buttons to the bottom edge.
            NSLayoutConstraint[] verticalConstraints = NSLayoutConstraint.FromVisualFormat("V:|[label][buttons]|", NSLayoutFormatOptions.None, null, views);
            pParentView.AddConstraints(verticalConstraints);

            //Make the buttons expand the entire width.
            ConstraintUtilities.ApplyEqualWidthConstraint(pParentView, pButtonView, pParentView);
            ConstraintUtilities.ApplyEqualHeightConstraint(pParentView, pButtonView, pParentView);
            NSLayoutConstraint buttonWidth = NSLayoutConstraint.Create(pButtonView, NSLayoutAttribute.Width, NSLayoutRelation.Equal,
                                                                         pParentView, NSLayoutAttribute.Width, 0, pWidth);
            NSLayoutConstraint buttonHeight = NSLayoutConstraint.Create(pButtonView, NSLayoutAttribute.Height, NSLayoutRelation.Equal,
                                                                         pParentView, NSLayoutAttribute.Height, 0, 60);
            NSLayoutConstraint buttonsBottom = NSLayoutConstraint.Create(pButtonView, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal,
                                                                         pParentView, NSLayoutAttribute.Bottom, 1, -5);
            NSLayoutConstraint labelLeft = NSLayoutConstraint.Create(pLabelView, NSLayoutAttribute.Left, NSLayoutRelation.Equal,
                                                                         pParentView, NSLayoutAttribute.Left, 1, 25);
            pParentView.AddConstraints(new NSLayoutConstraint[] { buttonHeight, buttonsBottom, labelLeft, buttonWidth });
        }

        /// <summary>
        /// Places the image at a fixed pWidth x pHeight, 30 below the top, with the label 5 below
        /// the top and 25 from the left. The 30-tall button strip spans the parent's full width
        /// along the bottom. Multiplier 0 again turns each size constraint into its constant.
        /// </summary>
        private void AddConstraintsWithImage(NSView pParentView, NSView pLabelView, NSView pButtonView, NSView pImageView, nfloat pWidth, nfloat pHeight)
        {
            //Create the constraints on the image view using the width / height properties passed in.
            NSLayoutConstraint imageWidth = NSLayoutConstraint.Create(pImageView, NSLayoutAttribute.Width, NSLayoutRelation.Equal,
                                                                        pParentView, NSLayoutAttribute.Width, 0, pWidth);
            pParentView.AddConstraint(imageWidth);
            NSLayoutConstraint imageHeight = NSLayoutConstraint.Create(pImageView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 
                                                                        pParentView, NSLayoutAttribute.Height, 0, pHeight);
            pParentView.AddConstraint(imageHeight);
            NSLayoutConstraint imageTop = NSLayoutConstraint.Create(pImageView, NSLayoutAttribute.Top, NSLayoutRelation.Equal,
                                                                        pParentView, NSLayoutAttribute.Top, 1, 30); //Thirty pixel offset to leave room for the label.
            pParentView.AddConstraint(imageTop);

            //Make the buttons as wide as the image and pin them to both sides of the parent, below the image.
            NSLayoutConstraint buttonWidth = NSLayoutConstraint.Create(pButtonView, NSLayoutAttribute.Width, NSLayoutRelation.Equal, pImageView, NSLayoutAttribute.Width, 0, pWidth);
            pParentView.AddConstraint(buttonWidth);
            NSLayoutConstraint buttonLeft = NSLayoutConstraint.Create(pButtonView, NSLayoutAttribute.Left, NSLayoutRelation.Equal, pParentView, NSLayoutAttribute.Left, 1, 0);
            pParentView.AddConstraint(buttonLeft);
            NSLayoutConstraint buttonRight = NSLayoutConstraint.Create(pButtonView, NSLayoutAttribute.Right, NSLayoutRelation.Equal, pParentView, NSLayoutAttribute.Right, 1, 0);
            pParentView.AddConstraint(buttonRight);
            // The label's height has no effect here; the strip is a constant 30 tall.
            NSLayoutConstraint buttonHeight = NSLayoutConstraint.Create(pButtonView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, pLabelView, NSLayoutAttribute.Height, 0, 30);
            pParentView.AddConstraint(buttonHeight);
            // Despite the variable name, this pins the button strip's bottom, not the label's, to
            // the parent's bottom.
            NSLayoutConstraint labelBottom = NSLayoutConstraint.Create(pButtonView, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, pParentView, NSLayoutAttribute.Bottom, 1, 0);
            pParentView.AddConstraint(labelBottom);

            NSLayoutConstraint labelTop = NSLayoutConstraint.Create(pLabelView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, pParentView, NSLayoutAttribute.Top, 1, 5);
            pParentView.AddConstraint(labelTop);

            NSLayoutConstraint labelLeft = NSLayoutConstraint.Create(pLabelView, NSLayoutAttribute.Left, NSLayoutRelation.Equal, pParentView, NSLayoutAttribute.Left, 1, 25);
            pParentView.AddConstraint(labelLeft);
        }

        /// <summary>
        /// Keeps the first and last pMaxCharacters / 2 characters with "..." between them. A
        /// 40-character name with a maximum of 31 keeps 15 + 3 + 15 = 33 characters. Strings no
        /// longer than the maximum are returned unchanged.
        /// </summary>
        private string FixStringSize(string pInitial, int pMaxCharacters)
        {
            int currentSize = pInitial.Length;
            if (currentSize > pMaxCharacters)
            {
                System.Text.StringBuilder shortString = new System.Text.StringBuilder();
                int halfSize = pMaxCharacters / 2;
                shortString.Append(pInitial.Substring(0, halfSize));
                shortString.Append("...");
                shortString.Append(pInitial.Substring(currentSize - halfSize, halfSize));
                pInitial = shortString.ToString();
                return shortString.ToString();
            }
            return pInitial;
        }
        #endregion

        #region IconType
        /// <summary>
        /// Chooses how AdjustPopoverRectangle derives the anchor point: Scalable when a preview
        /// image was loaded, FixedSize otherwise.
        /// </summary>
        public enum IconType
        {
            Scalable,
            FixedSize
        }
        #endregion
    }
}
