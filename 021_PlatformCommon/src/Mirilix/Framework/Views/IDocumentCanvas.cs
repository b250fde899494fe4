/*
 * Drawing surface for a document view, adding scrolling control, cursor setting, refresh variants
 * and page clicks to the core canvas; it is also IDisposable.
 */
using System;

using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Framework.View.Input;
using Mirilix.PDF;
using Mirilix.PDF.PDFGraphics.Rendering;
using Foundation;

namespace Mirilix.Framework.Views
{
    public interface IDocumentCanvas : IDocumentCanvasCore, IDisposable
    {
        #region Methods

        void EnableScrolling();

        void DisableScrolling();

        void SetDocumentCursor(ICursor pCursor);

        void RefreshFromInteraction();

        /// <summary>
        /// Limits the interaction refresh to the given rectangle.
        /// </summary>
        void RefreshFromInteraction( BBRectangleF pRect );

        void RefreshActiveAnnotation();

        BBRectangleF SetupRectangleForPageRotation(APDFGraphics pGraphics, Page pPage, BBRectangleF pRect);

        bool PageClick( BBPointF pPoint );

        void Refresh();

        void RefreshDisplay();

        void Activate();

        #endregion Methods
    }
}
