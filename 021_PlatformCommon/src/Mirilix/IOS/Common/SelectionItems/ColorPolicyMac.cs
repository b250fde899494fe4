/*
 * Defines two selectable style entries, one for a line-end shape and one for a free-text box
 * shape. Each wraps a single enum value, uses its display label as Name, and its Equals compares
 * only that value. The line-end entry also paints its own preview with AppKit and Core Graphics.
 * It strokes a horizontal line across the given rectangle and asks a vector PDF graphics object
 * for the end-shape path at the chosen side. It then fills and strokes that path under a
 * vertically flipped transform.
 */
using Mirilix.IOS.Common.SelectionItems;
using AppKit;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using CoreGraphics;
using Foundation;
using System;
using System.Drawing;

namespace Mirilix.IOS.Common.SelectionItems
{
    public class LineEndItem : AStyleItem
    {
        Annotation.LineEndEnum m_eLineEndEnu;
        /// <summary>
        /// True when the shape decorates the line's start. It decides which side DrawItem insets
        /// more and which point is passed first when the end path is built. Equals ignores it.
        /// </summary>
        bool m_bStart;
        public LineEndItem(Annotation.LineEndEnum pLineEndEnu, bool pStart)
        {
            m_eLineEndEnu = pLineEndEnu;
            m_bStart = pStart;
        }



        public override string Name
        {
            get { return ToString(); }
        }

        public override string Description
        {
            get { throw new NotImplementedException(); }
        }

        public Annotation.LineEndEnum LineEndEnu
        {
            get { return m_eLineEndEnu; }
        }

        public override string ToString()
        {
            // Maps each listed enum value to its label. Any value not listed falls to the default
            // branch and shows as "None".
            switch (this.m_eLineEndEnu)
            {
                default:
                    return "None";
                case Annotation.LineEndEnum.OpenArrow: // open
                    return "Open";
                case Annotation.LineEndEnum.ClosedArrow: // closed
                    return "Closed";
                case Annotation.LineEndEnum.ReverseOpenArrow: // open arrow
                    return "Open (Reversed)";
                case Annotation.LineEndEnum.ReverseClosedArrow: // closed arrow
                    return "Closed (Reveresed)";
                case Annotation.LineEndEnum.Butt: // Butt
                    return "Butt";
                case Annotation.LineEndEnum.Diamond: // Diamond
                    return "Diamond";
                case Annotation.LineEndEnum.Circle: // Round
                    return "Round";
                case Annotation.LineEndEnum.Square: // Square
                    return "Square";
                case Annotation.LineEndEnum.Slash: // Slash
                    return "Slash";
            }
        }

        public override void DrawItem(BBRectangleF pRect)
        {
            var context = NSGraphicsContext.CurrentContext.GraphicsPort;
            context.SetStrokeColor(NSColor.Black.CGColor);
            context.SetFillColor(NSColor.Black.CGColor);
            context.SetLineWidth(2);
            // Inset of the stroked line from each side of pRect. With pRect at X 0, Y 0, width 100
            // and height 20, the line runs from (12,10) to (88,10).
            var xoffsetStart = 12f;
            var xoffsetEnd = 12f;
            // Reversed arrows and the slash take a wider inset of 24 on the side they decorate. In
            // the example above with m_bStart true, the line begins at (24,10) instead; every
            // other shape keeps 12 on both sides.
            switch (m_eLineEndEnu)
            {
                case Annotation.LineEndEnum.ReverseOpenArrow:
                case Annotation.LineEndEnum.ReverseClosedArrow:
                case Annotation.LineEndEnum.Slash:
                    if (m_bStart)
                        xoffsetStart = 24;
                    else
                        xoffsetEnd = 24;
                    break;
            }

            // Both points sit on the rectangle's vertical midline.
            BBPointF start = new BBPointF(pRect.X + xoffsetStart, (pRect.Height / 2f) + pRect.Y);
            BBPointF end = new BBPointF(pRect.X + pRect.Width - xoffsetEnd, (pRect.Height / 2f) + pRect.Y);
            context.MoveTo(start.X, start.Y);
            context.AddLineToPoint(end.X, end.Y);
            context.StrokePath();
            Apple.PDF.PDFGraphicsPathCG path = null;
            // The vector PDF graphics object is made only to build the end-shape geometry; the
            // drawing itself goes to the Core Graphics context taken above.
            var factory = PDF.Dependencies.PDFFactory.Worker.CreatePDFGraphicsFactory();
            var graphics = factory.CreatePDFGraphics(null, PDF.PDFGraphics.Rendering.APDFGraphicsType.Vector);
            // Argument order follows m_bStart: start then end for a start item, end then start
            // otherwise. The scale is fixed at 3.5.
            if (m_bStart)
                path = (graphics.CreateGraphicsPathEndPoint(start, end, m_eLineEndEnu, 3.5f) as Apple.PDF.PDFGraphicsPathCG);
            else
                path = (graphics.CreateGraphicsPathEndPoint(end, start, m_eLineEndEnu, 3.5f) as Apple.PDF.PDFGraphicsPathCG);

            // Translating by twice the midline Y and scaling Y by -1 mirrors coordinates about the
            // midline, so y becomes 2·midY − y. With midY 10, y 12 maps to 8, while points on the
            // line stay put. RestoreState below drops this flip.
            context.SaveState();
            context.TranslateCTM(0, (pRect.Y + (pRect.Height / 2f)) * 2);
            context.ScaleCTM(1, -1);
            // Closed shapes are filled first so the stroke that follows draws their outline over
            // the fill. Open arrows, butt and slash are only stroked.
            switch (m_eLineEndEnu)
            {
                case Annotation.LineEndEnum.Square: // Square
                case Annotation.LineEndEnum.Circle: // Round
                case Annotation.LineEndEnum.Diamond: // Diamond
                case Annotation.LineEndEnum.ClosedArrow: // closed
                case Annotation.LineEndEnum.ReverseClosedArrow: // closed arrow
                    context.AddPath(path.Path);
                    context.FillPath();
                    break;
            }

            context.AddPath(path.Path);
            context.StrokePath();
            context.RestoreState();
        }

        /// <summary>
        /// Matches any LineEndItem with the same shape, whatever its start flag. Any other object,
        /// including null, is unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is LineEndItem)
                return (obj as LineEndItem).LineEndEnu == m_eLineEndEnu;

            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class TextShapeItem : AStyleItem
    {
        const int LABEL_FONT_SIZE = 17;
        AnnotationFreeText.FreeTextShapeEnu m_eTextShapeEnu;
        public TextShapeItem(AnnotationFreeText.FreeTextShapeEnu pTextShapeEnu)
        {
            m_eTextShapeEnu = pTextShapeEnu;
        }

        #region Implementation of IStyleProperty

        public override string Name
        {
            get { return ToString(); }
        }

        public override string Description
        {
            get { return string.Empty; }
        }

        #endregion

        #region Properties

        public AnnotationFreeText.FreeTextShapeEnu TextShapeEnu
        {
            get { return m_eTextShapeEnu; }
        }

        #endregion

        #region Overrides of Object

        public override string ToString()
        {
            // Rectangle is both its own case and the fallback for any unlisted shape.
            switch (m_eTextShapeEnu)
            {
                default:
                case AnnotationFreeText.FreeTextShapeEnu.Rectangle:
                    return "Rectangle";
                case AnnotationFreeText.FreeTextShapeEnu.Circle:
                    return "Circle";
                case AnnotationFreeText.FreeTextShapeEnu.Triangle:
                    return "Triangle";
            }
        }

        #endregion Overrides of Object

        public override void DrawItem(BBRectangleF pRect)
        {
        }


        /// <summary>
        /// Compares only the shape value. Objects that are not a TextShapeItem, and null, are
        /// unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is TextShapeItem)
                return (obj as TextShapeItem).TextShapeEnu == m_eTextShapeEnu;

            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
