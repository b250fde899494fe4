using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.Core.Graphics.Transformations;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.PDF.PDFTypes.Extended;
using CoreGraphics;

namespace Mirilix.Apple.PDF.PDFGraphicsApple.DrawImage
{
    /// <inheritdoc />
    public class StripedBitmapCG : StripedBitmap<IRenderableBitmapCG>, IRenderableBitmapCG
    {
        public StripedBitmapCG(List<Stripe<IRenderableBitmapCG>> stripes, int width, int height)
            : base (ApplePDFGraphicsFactory.Instance, stripes, width, height) { }

        public StripedBitmapCG(StripedBitmapCG pCopy)
            : base (pCopy)
        { }

        public override IRenderableBitmap Clone()
        {
            return new StripedBitmapCG(this);
        }

        public void Draw(CGContext pGraphics, BBRectangleF pRect, Action pProgressUpdate = null, System.Threading.CancellationToken? pCancel = null, PixelSnapMode pSnapMode = PixelSnapMode.None)
        {
            // A striped image has no single bitmap that could be fitted to a rectangle, so only
            // the draw-points overload is supported.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Default Drawing routine to draw the internal bitmap to the translated/rotated/scaled drawPoints
        /// </summary>
        /// <param name="pGraphics"> the AGraphics surface for drawing </param>
        /// <param name="pProgressUpdate"> a callback to do progress updating </param>
        /// <param name="pCancel"> this is used to cancel a draw operation mid way through </param>
        public void Draw(CGContext pGraphics, Action pProgressUpdate = null, System.Threading.CancellationToken? pCancel = null)
        {
            var vTransform = pGraphics.GetCTM().ToBBMatrix();
            // Strips are drawn in list order, and progress is reported once after each strip.
            for (int i = 0; i < _stripes.Count; ++i)
            {
                var vStripe = _stripes[i];

                // Cancellation is checked before each strip, so a cancelled draw leaves the later
                // strips undrawn.
                if (pCancel.HasValue && pCancel.Value.IsCancellationRequested)
                    return;

                var vBitmap = vStripe.Bitmap;

                //we must clone the points because the points otherwise wont persist across transformations
                //this means that there isnt any need to transform the draw points back to base state
                var vPoints = vBitmap.DrawPoints.Clone() as BBPointF[];

                ((IRenderableBitmap)vBitmap).TransformPoints(_transform.Elements);
                // The same pProgressUpdate and pCancel are passed on, so a strip may also report
                // progress and stop partway through.
                vBitmap.Draw(pGraphics, pProgressUpdate, pCancel);
                //Set it back after it's drawn
                ((IRenderableBitmap)vBitmap).DrawPoints = vPoints;

                // The second cancel check is only made when there is a progress callback. Without
                // one, a cancel that arrives during a strip is noticed at the top of the next
                // iteration.
                if (pProgressUpdate != null)
                {
                    //need to check again because cancel could be called during the drawing of the bitmaps
                    if (pCancel.HasValue && pCancel.Value.IsCancellationRequested)
                        return;
                    // The callback is never made after cancellation has been seen.
                    pProgressUpdate();
                }
            }
        }
    }
}
