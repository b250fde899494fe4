/*
 * Declares the surface a document context draws on. It converts points and rectangles between PDF
 * page space and screen space, repaints or refreshes, and sets up graphics for drawing rotated
 * markup annotations. It holds its DocumentContext, and the context holds it back through
 * DocumentCanvas.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.PDFGraphics.Rendering;

namespace Mirilix.Core.Framework.DocumentView
{
    public interface IDocumentCanvasCore : IDisposable
    {
        BBRectangleF PDFPageViewRectangleNoOffset { get; }

        /// <summary>
        /// ArtBoxEditHelper uses both directions of these conversions. It maps the art box to
        /// screen space, inflates it there by whole pixels, and maps it back to PDF space.
        /// </summary>
        BBRectangleF PDFToScreen( BBRectangleF pPDFRect );

        BBPointF PDFToScreen( BBPointF pPDFPoint );

        BBPointF ScreenToPDF( BBPointF pScreenPoint );

        BBRectangleF ScreenToPDF( BBRectangleF pScreenPoint );

        void Repaint();

        /// <summary>
        /// Redraws the canvas with the document context's current view.
        /// </summary>
        void Refresh();

        void SetupGraphicsForAnnotationRotation( APDFGraphics pGraphics, AnnotationMarkup pAnnotation );

        void SetupGraphicsForAnnotationRotation( APDFGraphics pGraphics, AnnotationMarkup pAnnotation, ControlPoint pAnchorPoint );

		void SetupGraphicsForAnnotationRotation( APDFGraphics pGraphics, AnnotationMarkup pAnnotation, ControlPoint pAnchorPoint, float pScaleX, float pScaleY, bool pIncludePageRotation );

        IDocumentContextCore DocumentContext { get; }

        BBSize Size { get; }

        int ProgressID { get; }

        void RefreshAnnotView( List<Annotation> pAnnotations );
    }
}
