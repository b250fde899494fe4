/*
 * Describes a selectable line style, made of a title and either a dash pattern or a cloud
 * intensity, and draws a preview of it into the current AppKit graphics context. DrawItem picks
 * the preview from these fields. A non-null pattern gives a dashed line. Otherwise the cloud
 * intensity gives a filled bar for -2, a row of arcs for 1 or 2, and a plain solid line for any
 * other value. Name returns the title and Description returns null.
 */
using Mirilix.Core.Graphics;
using System;

namespace Mirilix.IOS.Common.SelectionItems
{
    public class LineStyleItem : AStyleItem
    {
        private String m_sTitle;
        private float[] m_fPattern;
        private int m_iCloudIntensity;

        public LineStyleItem(String pTitle, float[] pPattern, int pCloudIntensity = 0)
        {
            m_sTitle = pTitle;
            m_fPattern = pPattern;
            m_iCloudIntensity = pCloudIntensity;
        }

        public override String Name
        {
            get
            {
                return this.Title;
            }
        }

        public override String Description
        {
            get
            {
                return null;
            }
        }
        
        public String Title { get { return m_sTitle; } }
        
        public float[] Pattern { get { return m_fPattern; } }

        public int CloudIntensity { get { return m_iCloudIntensity; } }
        
        public override void DrawItem(BBRectangleF pRect)
        {
            var ctx = AppKit.NSGraphicsContext.CurrentContext.GraphicsPort;

            AppKit.NSColor.Black.SetStroke();
            ctx.SetLineWidth(4);

            // The line is inset 10 from each side and sits at half the rectangle's height,
            // measured without pRect.Y. For X=0, Width=100, Height=20 it runs from (10,10) to
            // (90,10).
            BBPoint iStartPoint = new BBPoint((int)pRect.X + 10, (int)pRect.Height / 2);
            BBPoint iEndPoint = new BBPoint((int)pRect.X + (int)pRect.Width - 10, (int)pRect.Height / 2);

            // PATTERN DASH
            if (m_fPattern != null)
            {
                int i = 0;
                System.nfloat[] pattern = new System.nfloat[m_fPattern.Length];
                foreach (float f in m_fPattern)
                {
                    // Each dash entry is multiplied by 4 to match the line width of 4, so {1,2}
                    // becomes {4,8}.
                    pattern[i++] = f * 4;
                }

                // Saving and restoring the state keeps the dash setting from affecting later
                // drawing in the same context.
                ctx.SaveState();
                ctx.SetLineDash(0, pattern);
                ctx.MoveTo(iStartPoint.X, iStartPoint.Y);
                ctx.AddLineToPoint(iEndPoint.X, iEndPoint.Y);
                ctx.StrokePath();
                ctx.RestoreState();
            }
                
            // CLOUD
            else
            {
                bool bIsCloud = false;
                int iRadius = 0;
                switch (m_iCloudIntensity)
                {
                    case -2:
                        int height = -4;
                        int lineWidth = 10;
                        // Fills a bar 10 high that starts 4 above the midline and spans the full
                        // start-to-end width.
                        ctx.AddRect(new CoreGraphics.CGRect(iStartPoint.X, iStartPoint.Y + height, iEndPoint.X - iStartPoint.X, lineWidth));
                        ctx.FillPath();
                        break;
                    default:
                        ctx.MoveTo(iStartPoint.X, iStartPoint.Y);
                        ctx.AddLineToPoint(iEndPoint.X, iEndPoint.Y);
                        ctx.StrokePath();
                        break;
                    case 1:
                        bIsCloud = true;
                        // A radius of 1.8 times the height gives larger arcs than intensity 2,
                        // which uses the height itself.
                        iRadius = (int)((float)pRect.Height * 1.8f);
                        break;
                    case 2:
                        bIsCloud = true;
                        iRadius = (int)((float)pRect.Height);
                        break;
                }

                if (bIsCloud)
                {
                    int segmentSize = iRadius - 4;
                    // With Width=100, Height=20 and intensity 2, the radius is 20, the step is 16
                    // and there are 94/16+1 = 6 arcs.
                    int numSegments = ((int)pRect.Width - 6) / segmentSize + 1;

                    for (int i = 0; i < numSegments; i++)
                    {
                        // Each arc has radius iRadius/2 after integer division and is centred 2
                        // above the rectangle's height. It sweeps from 90 to 340 degrees and is
                        // stroked separately.
                        ctx.AddArc(pRect.X + 3.0f + (i * segmentSize), pRect.Height - 2f, iRadius / 2, Mirilix.Core.Graphics.BBMath.DegreesToRadians(90f), Mirilix.Core.Graphics.BBMath.DegreesToRadians(340f), false);

                        ctx.StrokePath();
                    }
                }
            }  
        }
    }
}
