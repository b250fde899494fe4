/*
 * Provides the AppKit views that draw table cells and section headers for markup columns.
 * ColumnView works in flipped coordinates. On each redraw it makes a screen graphics object from a
 * factory created in its constructor, then passes its column, annotation and primary flag to the
 * column's Draw. SectionHeaderView draws the column header instead, with a count string and a
 * rightward shift. Context menus come from the enclosing view.
 */
using System;
using Mirilix.PDF.Managers;
using Mirilix.Apple.PDF;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.Core.Graphics;

using CoreGraphics;
using Foundation;
using AppKit;
using Mirilix.Framework.Views;
using PlatformCommon;

namespace Mac.Common
{
    public class ColumnView : NSView
    {
        readonly IPDFGraphicsFactory _pdfGraphicsFactory;

        public ColumnView() : base()
        {
            _pdfGraphicsFactory = PDFFactory.Worker.CreatePDFGraphicsFactory();
        }

        public ColumnView(IntPtr pParent)
            : base(pParent)
        {
            _pdfGraphicsFactory = PDFFactory.Worker.CreatePDFGraphicsFactory();
        }

        public AMarkupColumn Column
        {
            get;
            set;
        }

        public IAnnotationNode Annotation
        {
            get;
            set;
        }

        public bool IsPrimaryColumn
        {
            get;set;
        }

        public override bool IsFlipped
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Top inset in points taken from the dirty rectangle before a cell is drawn.
        /// </summary>
        public const int Y_OFFSET = 4;

        public override void DrawRect(CGRect dirtyRect)
        {
            // A view with no column draws nothing.
            if (Column != null)
            {
                var graphics = _pdfGraphicsFactory.CreatePDFGraphics(null, APDFGraphicsType.Screen);

                // Example: a dirty rect at y 0 with height 20 becomes y 4 with height 16, so the
                // top moves down while the bottom edge stays.
                var rect = new BBRectangleF((float)dirtyRect.X, (float)dirtyRect.Y + Y_OFFSET, (float)dirtyRect.Width, (float)dirtyRect.Height - Y_OFFSET);

                Column.Draw(graphics, Annotation, rect, IsPrimaryColumn);
            }
        }

        public override NSMenu MenuForEvent(NSEvent theEvent)
        {
            // The cell shows whatever menu its superview returns for the event.
            if (Superview != null)
                return this.Superview.MenuForEvent(theEvent);

            return base.MenuForEvent(theEvent);
        }
    }

    public class SectionHeaderView : ColumnView
    {
        readonly IPDFGraphicsFactory _pdfGraphicsFactory;
        public SectionHeaderView(AMarkupColumn pColumn, IAnnotationNode pAnnotation, int pCount) : base()
        {
            Column = pColumn;
            Annotation = pAnnotation;
            // The count is stored as text for the header drawing.
            Number = pCount.ToString();
            _pdfGraphicsFactory = PDFFactory.Worker.CreatePDFGraphicsFactory();
        }

        public string Number
        {
            get;
            set;
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            var graphics = _pdfGraphicsFactory.CreatePDFGraphics(null, APDFGraphicsType.Screen);

            // The header is shifted 10 points right with no Y_OFFSET, and nothing is drawn when
            // Annotation is null.
            graphics.TranslateTransform(10,0);
            if (Annotation != null)
            {
                Column.DrawHeader(graphics, Annotation, dirtyRect.ToBBRectF(), Number);
            }
        }
    }
}
