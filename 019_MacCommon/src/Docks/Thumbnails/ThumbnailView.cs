/*
 * Wraps a ThumbnailTableView in a vertical-only overlay NSScrollView that fills this view, and
 * passes sizing, update and refresh calls on to the table. The table stays hidden until
 * UpdateThumbnails receives a non-null context. A frame-change observer makes the table resize
 * when this view's frame changes, and a right-click shows the application's thumbnail context
 * menu.
 */
using System;
using System.Linq;
using AppKit;
using Foundation;
using Mirilix.Core.Application.Thumbnails;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.PDF;
using Mirilix.Framework.Util;
using Mirilix.Framework.Views;
using Mirilix.Foundation.Core;
using MacUIControls;

namespace Mac.Common.Docks.Thumbnails
{
    public class ThumbnailView : BBViewLayerBacked
    {
        public const float THUMBNAIL_SIZE = 120f;
        public const float THUMBNAIL_PADDING = 15f;

        public ThumbnailView(int pBoxSize)
            : base()
        {
			BackgroundColor = Constants.DARK_GREY;
            //Setup scrollview
            m_oScrollView = new NSScrollView(Bounds);
            m_oScrollView.BackgroundColor = Constants.DARK_GREY;
            m_oScrollView.ScrollerStyle = NSScrollerStyle.Overlay;
            m_oScrollView.HasHorizontalScroller = false;
            m_oScrollView.HasVerticalScroller = true;
            AddSubview(m_oScrollView);
            m_oScrollView.TranslatesAutoresizingMaskIntoConstraints = false;
			ConstraintUtilities.ApplyFillConstraint(this, m_oScrollView, this);

            //Add thumbnail table
            m_oThumbnailTable = new ThumbnailTableView(pBoxSize);
            // The table is the scroll view's document view; the autoresizing mask keeps it sized
            // with the scroll view's clip area.
            m_oScrollView.DocumentView = m_oThumbnailTable;
            m_oThumbnailTable.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
            m_oThumbnailTable.HeaderView = null;
            m_oThumbnailTable.Hidden = true;
            m_oThumbnailTable.BackgroundColor = Constants.DARK_GREY;

            // Registered with this view as the object, so only this view's own frame changes reach
            // the handler.
            NSNotificationCenter.DefaultCenter.AddObserver(NSView.FrameChangedNotification, NotificationCenter_FrameChanged, this);

        }

        public ThumbnailTableView Table
        {
            get { return m_oThumbnailTable;}
        }

        /// <summary>
        /// The type check filters out notifications whose object is not a ThumbnailView before
        /// asking the table to recompute its layout.
        /// </summary>
        public void NotificationCenter_FrameChanged(Foundation.NSNotification pNotification)
        {
            var view = pNotification.Object as ThumbnailView;
            if (view != null)
            {
                m_oThumbnailTable.Resize();
            }
        }

		#region Methods

        public void SetBoxSize(int pBoxSize)
        {
            m_oThumbnailTable.SetBoxSize(pBoxSize);
        }

        public void UpdateThumbnails(IDocumentContextCore pContext, IThumbnailView pView)
        {
            // A null context means no document, so the table is hidden but still told to update
            // with the null context.
            if (pContext != null)
			   m_oThumbnailTable.Hidden = false;
            else
                m_oThumbnailTable.Hidden = true;

            m_oThumbnailTable.Update(pContext, pView);
        }

        /// <summary>
        /// Unlike UpdateThumbnails, this does not change the table's visibility; it only marshals
        /// the full rebuild onto the main thread.
        /// </summary>
        public void FullRefresh(Mirilix.Framework.Views.IDocumentContext pContext, IThumbnailView pView)
        {
            MainThreadInvoker.ExecuteOnMainThread(() =>
                {
					m_oThumbnailTable.FullRefresh(pContext, pView);
                });
        }

        public void DrawThumbnails(Mirilix.PDF.Document pDocument)
        {
            if (m_oRendering != null)
            {
                m_oRendering.NeedsDisplay = true;
            }
        }
        
        /// <summary>
        /// Requires an active document context with an active page; its index picks the row to
        /// rename.
        /// </summary>
        public void RenameActivePage()
        {
            m_oThumbnailTable.RenameActivePage(Application.AApplicationMac.Core.ActiveDocumentContext.ActivePage.Index);
        }

		/// <summary>
		/// Builds a fresh thumbnail context menu on each right-click and returns the NSMenu inside
		/// its native wrapper.
		/// </summary>
		public override NSMenu MenuForEvent(NSEvent theEvent)
		{
			// This allows for a right click to use the thumbnail context menu
			var oMenuMac = Application.AApplicationMac.Core.MenuManager.CreateThumbnailContextMenu().BBMenu as NativeMenu;
			return oMenuMac.Menu;
		}



		#endregion

        #region Data Members

        private NSScrollView m_oScrollView;
        private ThumbnailRenderingView m_oRendering;
        private ThumbnailTableView m_oThumbnailTable;

        #endregion
    }
}
