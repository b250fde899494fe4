#if XAMARIN_MAC
using System;
using CoreGraphics;
using Mirilix.Core.Graphics;
using Mirilix.Apple.PDF;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics.Rendering;
using static Mirilix.Framework.Redline;

namespace Mac.Common
{
    public class ScreenImage : IDisposable
    {
        private CGImage Image { get; set; } 

        public BBPointF DocumentContextOffset { get; private set; }
        public float Scale { get; private set; }

        bool m_bDisposed;

        DrawImageNormal DrawImage { get; set; }

        public ScreenImage(BBPointF pDocumentContextOffset, CGImage pImage, float pScale, int pActivePageIndex)
        {
            DocumentContextOffset = pDocumentContextOffset;
            Image = pImage;
            DrawImage = new DrawImageNormal (PDFFactory.Worker.CreatePDFGraphicsFactory (), Image, false);
            Scale = pScale;
            ActivePageIndex = pActivePageIndex;
        }


        public ScreenImage(ThreadDrawingContext pContext)
            : this(pContext.Offset, pContext.ToImage(), pContext.Scale, pContext.ActivePageIndex)
        {
        }

        public int ActivePageIndex { get; private set; }

        public float Width
        {
            get
            {
                return (float)Image.Width;
            }
        }

        public float Height
        {
            get
            {
                return (float)Image.Height;
            }
        }

        public void Draw(APDFGraphics pGraphics, Mirilix.Core.Graphics.BBPointF pOffset, float pScale, int pActivePageIndex)
        {
            if (ActivePageIndex != pActivePageIndex)
            {
                return;
            }

            float ScreenScaleConversion = pScale / Scale;

            BBRectangleF FinalRect = GetRectToDrawTo (pOffset, pScale);

            // No multiple thread drawing at once to the CGImage. 
            lock (Image) 
            {
                if(m_bDisposed)
                    return;
                
                pGraphics.DrawImage(DrawImage, FinalRect, true);
            }
        }

        public BBRectangleF GetRectToDrawTo(BBPointF pOffset, float pScale)
        {
            float ScreenScaleConversion = pScale / Scale;
            float FinalXOffset = pOffset.X - DocumentContextOffset.X * ScreenScaleConversion;
            float FinalYOffset = pOffset.Y - DocumentContextOffset.Y * ScreenScaleConversion;
            return new BBRectangleF(FinalXOffset, FinalYOffset, ScreenScaleConversion * (float)this.Image.Width / Core.BaseDeviceScale, ScreenScaleConversion * (float)this.Image.Height / Core.BaseDeviceScale);
        }

        public void Dispose()
        {
            lock (Image) {
                m_bDisposed = true;

                Image.Dispose ();
            }
        }

    }
}
#endif
