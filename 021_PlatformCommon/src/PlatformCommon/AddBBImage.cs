/*
 * Runs the interaction for placing one or more images on a page as image annotations. Images wait
 * in a FIFO queue. The front image sets the default size, which is capped at a preferred long side
 * and swapped for quarter-turn rotations, and it sets the encoding written to a temporary preview
 * annotation. A tap places the image centered on the touch point, while a drag sets the rectangle,
 * kept to the image's aspect ratio unless SHIFT is held, and Paint shows the front image in it.
 * Each placement dequeues one image into a new annotation that copies the preview's data. When the
 * queue runs dry, sticky mode refills it from a cached copy; otherwise the new annotation is
 * selected and the default interaction resumes.
 */
using System;
using System.Collections.Generic;
using static Mirilix.Framework.Redline;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Views;
using Mirilix.PDF.Measurement.Vector;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFTypes;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Application;
using Mirilix.Framework;
using Mirilix.PDF.Dependencies;
using Mirilix.Apple.PDF;
using Mirilix.Core.Graphics.Extensions;
using PlatformCommon;

namespace PlatformCommon
{
    public class AddBBImage : AddRectangle, IAddAnnotation
    {
        /// <summary>
        /// One queued image. IsJpeg picks DCT over Flate encoding when the default image encoding
        /// preference is Unknown.
        /// </summary>
        public class AddBBImageItem
        {
            public AddBBImageItem(ADrawImage pImage, bool pIsJpeg)
            {
                Image = pImage;
                IsJpeg = pIsJpeg;
            }

            public ADrawImage Image { get; private set; }
            public float DPI { get; private set; }
            public long FileSize { get; private set; }
            public bool IsJpeg { get; private set; }
        }

        protected Queue<AddBBImageItem> m_oItems;
        protected Queue<AddBBImageItem> m_oCachedItems;
        protected bool m_bMouseDown;
        /// <summary>
        /// Extensions with a leading dot, matched ignoring case, so ".JPG" and ".jpg" both count.
        /// </summary>
        public static HashSet<string> s_oSupportedImageTypes;

        static AddBBImage()
        {
            s_oSupportedImageTypes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            s_oSupportedImageTypes.Add(".png");
            s_oSupportedImageTypes.Add(".jpg");
            s_oSupportedImageTypes.Add(".jpeg");

        }


        /// <summary>
        /// Image at the front of the queue without removing it, or null when the queue is empty.
        /// </summary>
        public ADrawImage DrawImage
        {
            get
            {
                ADrawImage image = null;

                if (m_oItems.Count > 0)
                {
                    AddBBImageItem item = m_oItems.Peek();
                    image = item.Image;
                }

                return image;
            }
        }

        public Queue<AddBBImageItem> Items
        {
            get { return m_oItems; }
        }

        #region Constructor

        public AddBBImage(string pKey) : base(pKey)
        {
            m_oItems = new Queue<AddBBImageItem>();
            m_oCachedItems = new Queue<AddBBImageItem>();
        }
        #endregion


        public override bool ValidateSecurity(Mirilix.PDF.Security.DocSecurityFlags pDocSecurityFlags)
        {
            // Missing flags deny the tool; otherwise it follows the document's comment permission.
            return pDocSecurityFlags != null ? pDocSecurityFlags.CanComment : false;
        }

        public override bool IsMarkup
        {
            get { return true; }
        }

        protected IAddBBImagePolicy m_oPolicy;
        /// <summary>
        /// Created once on first use from the input manager and then reused. Init and Reset forward
        /// to it.
        /// </summary>
        protected virtual IAddBBImagePolicy PlatformPolicy
        {
            get
            {
                if (m_oPolicy == null)
                    m_oPolicy = AApplicationBase.Core.InputManagerInterface.CreateAddImagePolicy(this);

                return m_oPolicy;
            }
        }

        /// <summary>
        /// Reads the front item with Peek, so at least one image must be queued. When view rotation
        /// plus page rotation is 90 mod 180 (for example 0 + 90, or 90 + 180), the capped image
        /// height becomes the on-page width; at 90 + 90 it does not.
        /// </summary>
        protected override float DefaultWidth
        {
            get
            {
                AddBBImageItem item = m_oItems.Peek();
                ADrawImage image = item.Image;

                Mirilix.Framework.Views.IDocumentContext docContext = AApplicationBase.Core.ActiveDocumentContext;
                var imageSize = GetSize((BBSizeF)item.Image.Size);
                if ((docContext.Rotation + docContext.ActivePage.Rotate) % 180 == 90)
                    return imageSize.Height;
                else
                    return imageSize.Width;
            }
        }

        /// <summary>
        /// Mirror of DefaultWidth: it returns the capped width for quarter-turn rotations and the
        /// height otherwise.
        /// </summary>
        protected override float DefaultHeight
        {
            get
            {
                AddBBImageItem item = m_oItems.Peek();
                ADrawImage image = item.Image;

                var size = GetSize((BBSizeF)item.Image.Size);

                Mirilix.Framework.Views.IDocumentContext docContext = AApplicationBase.Core.ActiveDocumentContext;
                if ((docContext.Rotation + docContext.ActivePage.Rotate) % 180 == 90)
                    return size.Width;
                else
                    return size.Height;
            }
        }


        /// <summary>
        /// Clearing both queues also empties the cache, so the next CreateRectangle takes a fresh
        /// copy of whatever is queued then.
        /// </summary>
        public override void Init()
        {
            base.Init();
            this.m_oItems.Clear();
            this.m_oCachedItems.Clear();
            this.m_bMouseDown = false;
            PlatformPolicy.Init();
        }

        /// <summary>
        /// Also clears m_oDidPan, so GetBoundingRectangle and Paint treat the next placement as not
        /// yet dragged.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            this.m_oItems.Clear();
            this.m_oCachedItems.Clear();

            this.m_bMouseDown = false;
            this.m_oDidPan = false;
            PlatformPolicy.Reset();
        }

        /// <summary>
        /// Adds a red, borderless image annotation to the temporary page only when the current
        /// temporary annotation is not already one. Its encoding is refreshed on every call.
        /// </summary>
        public void BuildTempAnnotation()
        {
            AnnotationBBImage tempAnnotation = null;
            if (!(Mirilix.Framework.Redline.Core.TempAnnotation is AnnotationBBImage))
            {
                Mirilix.Framework.Redline.Core.TempAnnotation = Mirilix.Framework.Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.BBImage);
                tempAnnotation = Mirilix.Framework.Redline.Core.TempAnnotation as AnnotationBBImage;
                tempAnnotation.Color = BBColor.Red;
                tempAnnotation.BorderWidth = 0;
                tempAnnotation.SetSubject();
                Mirilix.Framework.Redline.Core.TempAnnotation.Rebuild();
            }

            UpdateImageEncodingOnTempMarkup();
        }

        /// <summary>
        /// When the preference is Unknown, the encoding follows the front image: DCT if it is a
        /// JPEG, Flate otherwise or when the queue is empty. Any other preference is used as is.
        /// CreateRectangle copies this ImageType into each new annotation, so it must be current
        /// for the image about to be placed.
        /// </summary>
        public void UpdateImageEncodingOnTempMarkup()
        {
            AnnotationBBImage tempAnnotation = Mirilix.Framework.Redline.Core.TempAnnotation as AnnotationBBImage;
            if (tempAnnotation != null)
            {
                switch (Mirilix.PDF.APreferences.Keg.DefaultImageEncoding)
                {
                    case ImageTypeEnum.Unknown:
                        tempAnnotation.ImageType = m_oItems.Count > 0 && m_oItems.Peek().IsJpeg
                            ? ImageTypeEnum.DCT
                            : ImageTypeEnum.Flate;
                        break;
                    default:
                        tempAnnotation.ImageType = Mirilix.PDF.APreferences.Keg.DefaultImageEncoding;
                        break;
                }
                
                tempAnnotation.MaskColor = BBColor.Transparent;
                Mirilix.Framework.Redline.Core.TempAnnotation.Rebuild();
            }
        }

        /// <summary>
        /// Ignores pAnn; the annotation is built in CreateRectangle from the queued image.
        /// </summary>
        protected override void CompleteCreation(Annotation pAnn)
        {
            PlaceImage();
        }

        /// <summary>
        /// Scales only down, keeping aspect ratio, so neither side exceeds the preferred long side.
        /// With a 1000 limit, 4000×2000 (ratio 2) becomes 1000×500 and 1000×3000 (ratio 0.33)
        /// becomes 333×1000. An oversized square falls to the else branch and becomes 1000×1000,
        /// and 800×600 is returned unchanged.
        /// </summary>
        private BBSizeF GetSize(BBSizeF pSize)
        {
            float width = pSize.Width;
            float height = pSize.Height;

            float aspectRatio = (float)width / (float)height;


            float maxSide = Mirilix.Apple.PDF.ApplePreferences.Keg.ImageLongSideLength;

            if (width > maxSide || height > maxSide)
            {

                if (aspectRatio > 1)
                {
                    width = maxSide;
                    height = width / aspectRatio;
                }
                else
                {
                    height = maxSide;
                    width = height * aspectRatio;
                }
            }

            return new BBSizeF(width, height);
        }



        public void PlaceImage()
        {
            var canvas = DocumentCanvas;
            var ctx = canvas.DocumentContext;
            if (ctx == null)
                return;
            // The bounding rectangle is in PDF space. CreateRectangle expects screen space and
            // converts back with snapping, so the rectangle is mapped to the screen first.
            BBRectangleF rect = canvas.PDFToScreen(GetBoundingRectangle());

            CreateRectangle(rect);
        }

        public override void Paint(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            Mirilix.Framework.Views.IDocumentContext docContext = AApplicationBase.Core.ActiveDocumentContext;
            if (docContext == null)
                return;

            // No preview is drawn before a drag has happened.
            if (m_oDidPan == false) return;
            if (m_oItems.Count > 0)
            {
                ADrawImage image = m_oItems.Peek().Image;
                BBMatrix matrix = pGraphics.Transform;

                try
                {
                    // The Y flip and shift turn the canvas upside down for DrawImage. rect.Y is
                    // mirrored by the same canvas height so the image still lands on the dragged
                    // rectangle: Y 100 with height 50 on an 800-high canvas becomes 650.
                    pGraphics.ScaleTransform(1f, -1f);
                    pGraphics.TranslateTransform(0, -DocumentCanvas.Size.Height);
                    BBRectangleF rect = docContext.DocumentCanvas.PDFToScreen(GetBoundingRectangle());
                    rect.Y = DocumentCanvas.Size.Height - (rect.Y + rect.Height);

                    pGraphics.DrawImage(image, rect, true);
                }
                finally
                {
                    // Reset the graphics transformation
                    matrix.Invert();
                    pGraphics.MultiplyTransform(matrix);
                }
            }
        }

        /// <summary>
        /// Constrains the drag so the rectangle keeps the image's height-to-width ratio, returning
        /// BBPointF.Empty when there is no document or no queued image. The slope is inverted when
        /// the preview annotation's rotation plus view and page rotation is a quarter turn. Its
        /// sign is chosen so the guide line passes through the quadrant the pointer is in.
        /// </summary>
        protected override BBPointF GetShiftPoint(BBPointF pPoint, BBPointF pStartPoint)
        {
            var docContext = DocumentCanvas.DocumentContext;
            if (docContext == null)
                return BBPointF.Empty;

            ADrawImage image = DrawImage;
            if (image == null)
                return BBPointF.Empty;

            BBSize imageSize = image.Size;
            float slope = (float)imageSize.Height / (float)imageSize.Width;

            if (Mirilix.Framework.Redline.Core.TempAnnotation != null)
            {
                var bbImageAnn = Mirilix.Framework.Redline.Core.TempAnnotation as AnnotationBBImage;
                if (bbImageAnn != null)
                {
                    var rotation = (bbImageAnn.Rotation + docContext.Rotation + docContext.ActivePage.Rotate) % 180;
                    if (rotation == 90)
                    {
                        slope = 1f / slope;
                    }
                }
            }
            float dx = pPoint.X - pStartPoint.X;
            float dy = pPoint.Y - pStartPoint.Y;

            if (dx > 0)
            {
                if (dy <= 0)
                    slope = -slope;
            }
            else
            {
                if (dy > 0)
                    slope = -slope;
            }
            // Orthogonal projection of pPoint onto the line through pStartPoint with that slope.
            // For a 200×100 image (slope 0.5), start (0,0) and pointer (10,10), newx = (10 + 5) /
            // 1.25 = 12 and newy = (5 + 2.5) / 1.25 = 6, giving a 2:1 box.
            float newx = (slope * slope * pStartPoint.X + pPoint.X - slope * pStartPoint.Y + slope * pPoint.Y) / (1 + slope * slope);
            float newy = (-1 * slope * pStartPoint.X + slope * pPoint.X + pStartPoint.Y + slope * slope * pPoint.Y) / (1 + slope * slope);
            return new BBPointF(newx, newy);
        }

        protected override void SetPanPoint(BBPointF pNewLocation, out PDFVectorDataSnapAngle pSnapAngle)
        {
            pSnapAngle = PDFVectorDataSnapAngle.None;

            // The pointer is snapped first. Without SHIFT it is then projected to keep the aspect
            // ratio; with SHIFT the snapped point is used as is. No snap angle is ever reported.
            BBPointF pPoint = DocumentCanvas.ScreenToPDF(AApplicationBase.Core.UnitsManager.GetSnapPointScreen(DocumentCanvas, pNewLocation, SupportSnapToContent, SupportSnapToMarkup));
            if (!SHIFTDown)
                PanPoint = GetShiftPoint(pPoint, TouchPoint);
            else
                PanPoint = pPoint;
        }

        public override BBRectangleF GetBoundingRectangle()
        {
            if (m_oDidPan)
                return base.GetBoundingRectangle(); // Use the rectangle that users have drawn.
            else
                return new BBRectangleF(TouchPoint.X - (DefaultWidth / 2.0f), TouchPoint.Y - (DefaultHeight / 2.0f), DefaultWidth, DefaultHeight); // Place in the center.

        }

        protected void CreateRectangle(BBRectangleF pRect)
        {
            // Taken before the first dequeue, so the cache holds the whole set, including the
            // image being placed now.
            if (m_oCachedItems.Count == 0)
                m_oCachedItems = new Queue<AddBBImageItem>(m_oItems); // Make a copy of the m_oItems.

            var canvas = DocumentCanvas;
            IDocumentContextCore ctx = canvas.DocumentContext;
            if (ctx == null)
                return;

            if (m_oItems.Count == 0)
                return;

            // Images are placed first in, first out. The new annotation takes the preview's data
            // first, then its own bitmap, the preview's encoding and the snapped PDF rectangle, so
            // these later assignments take precedence.
            AddBBImageItem item = m_oItems.Dequeue();
            AnnotationBBImage newAnn = ctx.ActivePage.Annotations.Add(AnnotationTypeEnu.BBImage) as AnnotationBBImage;
            if (Mirilix.Framework.Redline.Core.TempAnnotation is AnnotationBBImage)
                newAnn.SetData(Mirilix.Framework.Redline.Core.TempAnnotation.GetData(), false, false);
            newAnn.PDFBitmap = item.Image;
            newAnn.ImageType = (Mirilix.Framework.Redline.Core.TempAnnotation as AnnotationBBImage).ImageType;
            newAnn.RectangleF = AApplicationBase.Core.UnitsManager.GetSnapRectanglePDF(canvas, canvas.ScreenToPDF(pRect));
            newAnn.Rebuild();


            // Last image placed. In sticky mode the queue restarts from the cached full set and
            // the canvas is refreshed. Otherwise the new annotation becomes active, the default
            // interaction takes over and no refresh is made here.
            if (m_oItems.Count == 0)
            {
                if (AApplicationBase.Core.InputManagerInterface.StickyInteractionMode)
                {
                    m_oItems = new Queue<AddBBImageItem>(m_oCachedItems);
                }
                else
                {
                    ctx.ActiveAnnotation = newAnn;
                    AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();
                    return;
                }
            }
            else
            {
                // More images remain, so the preview's encoding is redone for the new front image
                // before it is placed.
                UpdateImageEncodingOnTempMarkup();
            }

            canvas.Refresh();
        }

        /// <summary>
        /// Returns null; annotations of this tool are added in CreateRectangle.
        /// </summary>
        protected override Annotation CreateNewAnnotation(IDocumentCanvas pCanvas)
        {
            return null;
        }

        /// <summary>
        /// Allows sticky mode, which CreateRectangle uses to refill the queue after the last image.
        /// </summary>
        public override bool CanBeSticky
        {
            get { return true; }
        }

        public override bool SupportSnapToGrid
        {
            get { return true; }
        }

        public override bool SupportSnapToContent
        {
            get { return true; }
        }

        protected override bool ShouldTriggerMouseUpAction
        {
            get { return true; }
        }

    }

}
