/*
 * Declares the view state of one open document: scale, offset, rotation, active page and layout,
 * plus the active and focused annotations. Callers change the view through SetPage,
 * SetPixelOffset, SetScale, the ZoomFit and ZoomTo overloads, MoveRelative and the page-stepping
 * calls, and several of them take a pRefresh flag with the change. ZoomFitEnu names the fit modes
 * these calls accept.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Framework.View.Input;
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Actions;
using Mirilix.PDF.Annotations;

namespace Mirilix.Core.Framework.DocumentView
{
    /// <summary>
    /// Only the values 0 to 6 are distinct, and every later member shares one of them. A switch
    /// can't have separate case labels for aliases such as FitWidth and eWidth, since both are 1.
    /// Enum.ToString on an aliased value may return any of its names.
    /// </summary>
    public enum ZoomFitEnu
    {
        Page = 0,
        Width = 1,
        Height = 2,
        Actual = 3,
        Custom = 4,
        Off = 5,
        None = 6,
        // The names the document context and the views use for the same fits.
        FitWhole = Page,
        FitPage = Page,
        Fit = Page,
        ePage = Page,
        Window = Page,
        FitWidth = Width,
        WholeWidth = Width,
        eWidth = Width,
        FitHeight = Height,
        /// <summary>
        /// CustomPercentage and FirstPage equal Actual (3), not Custom (4), so passing them behaves
        /// exactly like ActualSize.
        /// </summary>
        CustomPercentage = Actual,
        FirstPage = Actual,
        WholeSize = Actual,
        ActualSize = Actual,
        eActual = Actual,
        CenterPage = Custom,
        FitVisible = Custom,
    }

    public interface IDocumentContextCore
    {
        Document Document { get; }

        IDocumentCanvasCore DocumentCanvas { get; }

        /// <summary>
        /// The current SCALE value. NOTE: DOES NOT RETURN, PIXELSPERINCH/72
        /// </summary>
        float Scale { get; }

        /// <summary>
        /// The current DOCUMENT OFFSET. Relative the the DOCUMENT BOUNDING BOX and NOT SCREEN
        /// </summary>
        BBPointF ScreenOffset { get; }

        /// <summary>
        /// The current DOCUMENT ROTATION. Accepts only (0, 90, 180, 270)
        /// </summary>
        int Rotation { get; }

        /// <summary>
        /// The CURRENT PAGE the document is FOCUSED ON
        /// </summary>
        Page ActivePage { get; }

        /// <summary>
        /// The current DOCUMENT SCALE TYPE. Accepts Page = 0, Width = 1, Height = 2, Actual = 3, Custom = 4
        /// </summary>
        ZoomFitEnu ScaleType { get; }

        PageLayoutEnum PageLayout { get; set; }

        int ActivePageIndex { get; set; }

        Annotation ActiveAnnotation { get; set; }

        List<Annotation> ActiveAnnotations { get; }

        float ActivePageWidth { get; }

        float ActivePageHeight { get; }

		/// <summary>
		/// ArtBoxEditHelper reaches the active page through a canvas's DocumentContext and reads
		/// that page's ArtBox, MediaBox and CropBox from there.
		/// </summary>
		ArtBoxEditHelper ArtBoxHelper { get; }

        bool SetPage( int pPage, bool pRefresh );

        bool SetPage( int pPage, BBPointF pPDFPoint, bool pProcessPoint, float pScale, bool pRefresh );

        bool SetPage( PageView pPageView );

        PagePosition GetPagePosition( int pPageIndex );

        PagePosition GetPagePosition();

        BBPoint? GetCursorPosition();

        string Get3DPosition();

        void SetPixelOffset( BBPointF pOffset, bool pRefresh );

        void SetScale( float pScale, ZoomFitEnu pZoomType, bool pRefresh );

        void ZoomFit( ZoomFitEnu pZoomFit, bool pKeepOffset );

        void SelectAnnotations( List<Annotation> pAnnotations );

        BBRectangleF GetAnnotationRectWithGroup( Annotation ann );

        BBRectangleF GetAnnotationRect( Annotation ann );

        BBPointF[] GetAnnotationDisplayPath( AnnotationMarkup ann );

        bool PageCenterPoint( BBPointF pPDFPoint, float pScale, bool pRefresh );

        void SetFocusedAnnotation( Annotation pAnnotation, bool pMouse );

        void ClearFocusedAnnotation();

        float GetScaledHeight();

        float GetScaledWidth();

        float GetScaledHeight( Page pPage );

        float GetScaledWidth( Page pPage );

        float GetWidth( Page pPage );

        float GetHeight( Page pPage );

        /// <summary>
        /// The screen-side point goes in, and the page and the matching PDF point come back through
        /// the out parameters beside the bool result.
        /// </summary>
        bool TryFindPage( BBPointF pPoint, out Page pPage, out BBPointF pPDFPoint );

        /// <summary>
        /// String-keyed store whose values must be ICloneable. SetData and GetData share the same
        /// key space.
        /// </summary>
        ICloneable GetData( string pKey );

        void SetData( string pKey, ICloneable pData );

        bool PrevPage();

        bool NextPage();

        ActionGoTo GenerateActionForCurrentView();

        void FirstPage();

        void LastPage();

        void ProcessMultiSelectAnnotation( Annotation pAnnotation );

        List<PageView> GetFitPages( int pDisplayHeight );

        List<PageView> GetFitPages();

        void MoveRelative( float pX, float pY );

        void JumpToRectangle( Page pPage, BBRectangleF pRectangle, bool pCenter, bool pRefresh );

        void JumpToMarkup( Annotation pAnnotation );

        void ZoomFitMarkup( Annotation pAnnotation, bool pRefresh );

        void ZoomFit( ZoomFitEnu pZoomFit );

        void ZoomToRectangle( BBRectangleF pRectangle, bool pRefresh );

        void ZoomToRectangle( BBRectangle pRectangle );

        void ZoomToRectangle( BBRectangleF pRectangle );

        void ZoomToCenterScreen( float pFactor );

        void ZoomToPoint( BBPointF pPoint, float pFactor );


	}
}
