using Mirilix.Core.Application;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;

using Mirilix.Framework.Doc.Interface;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.AnnotationEvents;
using Mirilix.PDF.PDFGraphics.Copy;
using Mirilix.PDF.PDFGraphics.Rendering;
using ValviDor.ViewModel.Core;

#if iOS
using CoreGraphics;
#elif MAC
using AppKit;
using CoreGraphics;
#endif

namespace Mirilix.Framework.Views
{
    public interface IDocumentContext : IDocumentContextCore
    {
        SelectedInGroupAnnotations SelectedInGroupAnnotations { get; set; }

        CGPath GetAnnotationSelectableRegion(Annotation ann);

        bool GetPageFromScreenPoint(BBPointF pPoint, out Page pPage, out BBPointF pPDFPoint);

        void SetScaleTypeInternal(ZoomFitEnu pZoomType);

        float GetPageHeightOffset( Page pPage );

        /// <summary>
        /// Calls deletes on selected annotations
        /// </summary>
        void DeleteAnnotations();

        /// <summary>
        /// Sets the previous annotations to selected
        /// </summary>
        void PreviousAnnotation();

        /// <summary>
        /// Sets the next annotation to selected
        /// </summary>
        void NextAnnotation();

        bool PageShowPoint(BBPointF pPDFPoint, bool pProcessPoint, float pScale, bool pRefresh);

        DimmerViewModel DimmerViewModel { get; }
    }
}
