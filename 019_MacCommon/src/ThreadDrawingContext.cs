/*
 * Bundles a bitmap drawing context with the offset, scale and active page index it was drawn for.
 * ScreenImage reads these to build a positioned image of what was rendered.
 */
using Mirilix.Core.Graphics;
using CoreGraphics;

namespace Mac.Common
{
    public class ThreadDrawingContext
    {
        public ThreadDrawingContext(BBPointF pOffset, float pScale, CGBitmapContext pContext, int pActivePage)
        {
            Offset = pOffset;
            Scale = pScale;
            BitmapContext = pContext;
            ActivePageIndex = pActivePage;
        }

        /// <summary>
        /// Snapshots the bitmap's current contents.
        /// </summary>
        public CGImage ToImage()
        {
            return BitmapContext.ToImage();
        }

        public BBPointF Offset { get; private set; }

        public float Scale { get; private set; }

        public CGBitmapContext BitmapContext { get; private set; }

        public int ActivePageIndex { get; private set; }
    }
}
