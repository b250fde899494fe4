/*
 * A flipped, opaque view whose size comes from a PageModeSizer built on the same document context,
 * which it holds only weakly. The constructor subscribes to four events. Each event ends by asking
 * the enclosing DocumentCanvasView to update its content constraint. Page changes and document
 * rebuilds first invalidate the sizer's cached size and then force a redraw. Unhook removes those
 * subscriptions, and the event sources keep references to the handlers until it is called.
 */
using System;
using AppKit;
using PlatformCommon;
using Mirilix.Core.Framework.DocumentView;
using Foundation;
using Mac.Common.Windows.View;
using CoreGraphics;

using Mac.Common.Application;
using System.Timers;
using SelleTro.Framework;

namespace Mac.Common
{
	public class DocumentContentView: NSView
	{
		private WeakReference<DocumentContext> m_oDocumentContext;
		private PageModeSizer m_oPageModeSizer;

		public DocumentContentView (DocumentContext pDocumentContext)
		{
			// A weak reference, so this view does not keep the document context alive.
			m_oDocumentContext = new WeakReference<DocumentContext>(pDocumentContext);
			m_oPageModeSizer = new PageModeSizer(pDocumentContext);

			// Lets the enclosing canvas size this view through its constraints rather than an
			// autoresizing mask.
			TranslatesAutoresizingMaskIntoConstraints = false;

			PlatformRedlineBase.Platform.OnDocumentContextScaleChange += DocumentContextScaleChanged;
			PlatformRedlineBase.Platform.OnDocumentContextPageLayoutChanged += DocumentContextPageLayoutChanged;
			AApplicationMac.Core.OnPagesChange += HandleOnPagesChange;
			PlatformRedlineBase.Platform.OnDocumentRebuildEvent += HandleOnDocumentRebuildEvent;
		}


		/// <summary>
		/// Unhooks the events subscribed in the constructor.
		/// </summary>
		public void Unhook()
		{
			PlatformRedlineBase.Platform.OnDocumentContextScaleChange -= DocumentContextScaleChanged;
			PlatformRedlineBase.Platform.OnDocumentContextPageLayoutChanged -= DocumentContextPageLayoutChanged;
			AApplicationMac.Core.OnPagesChange -= HandleOnPagesChange;
			PlatformRedlineBase.Platform.OnDocumentRebuildEvent -= HandleOnDocumentRebuildEvent;
		}

		/// <summary>
		/// Tells AppKit it need not draw the views behind this one.
		/// </summary>
		public override bool IsOpaque
		{
			get
			{
				return true;
			}
		}
		
		public float Width
		{
			get { return m_oPageModeSizer.Width; }
		}

		public float Height
		{
			get { return m_oPageModeSizer.Height; }
		}

		public float HeightBuffer
		{
			get
			{
				if (EnclosingScrollView == null)
					return 0;

				// Three quarters of the scroll view's height, e.g. 800 gives 600.
				return ((float)EnclosingScrollView.Frame.Height * 1.5f) / 2;
			}
		}

		public float WidthBuffer
		{
			get
			{
				if (EnclosingScrollView == null)
					return 0;

				return ((float)EnclosingScrollView.Frame.Width * 1.5f) / 2;
			}
		}

		/// <summary>
		/// Puts the origin at the top left, so y grows down the document.
		/// </summary>
		public override bool IsFlipped
		{
			get
			{
				return true;
			}
		}

		public DocumentContext DocumentContext
		{
			// Returns null once the document context has been collected.
			get { return m_oDocumentContext.GetTarget(); }
		}

		private void DocumentContextScaleChanged(IDocumentContextCore pDocumentContext)
		{
			UpdateContentViewConstraint();
		}

		private void DocumentContextPageLayoutChanged(IDocumentContextCore pDocumentContext)
		{
			UpdateContentViewConstraint();
		}

		private void HandleOnPagesChange(Mirilix.Framework.Views.IDocumentContext pDocumentContext, int pPageIndex, bool pChangeActivePage)
		{
			m_oPageModeSizer.InvalidateSize();
			UpdateContentViewConstraint();

			// Only a DocumentCanvasView enclosure is redrawn; any other scroll view is left alone.
			var enclosingView = EnclosingScrollView as DocumentCanvasView;
			if(enclosingView != null)
				enclosingView.ForceRedraw();
		}

		/// <summary>
		/// Handles the on document rebuild event.
		/// Call to reset anything that could have changed after save, e.g. page dimensions.
		/// </summary>
		private void HandleOnDocumentRebuildEvent(Mirilix.PDF.Document pDocument)
		{
			m_oPageModeSizer.InvalidateSize();
			UpdateContentViewConstraint();

			var enclosingView = EnclosingScrollView as DocumentCanvasView;
			if(enclosingView != null)
				enclosingView.ForceRedraw();
		}

		/// <summary>
		/// Does nothing when the view is not inside a DocumentCanvasView.
		/// </summary>
		private void UpdateContentViewConstraint()
		{
			var enclosingView = EnclosingScrollView as DocumentCanvasView;
			if(enclosingView != null)
				enclosingView.UpdateContentViewConstraint();
		}

		///Stop scrolling past the end of the document when in zoom to fit mode
		public override CGRect AdjustScroll(CGRect newVisible)
		{
			ZoomFitEnu scaleType = m_oDocumentContext.GetTarget().ScaleType;
			if (scaleType != ZoomFitEnu.Page) 
			{
				return base.AdjustScroll (newVisible);
			}

			// Only X is clamped. For example, a scroll view 1000 wide gives a buffer of 750 and a
			// margin of 745, so X stays between 745 and Frame.Width minus 745 minus the visible
			// width.
			var leftAndRight = WidthBuffer - 5;
			if(newVisible.X < leftAndRight){
				newVisible.X = (float) leftAndRight;
			}

			if(newVisible.X + newVisible.Width > Frame.Width - leftAndRight) 
			{
				newVisible.X = Frame.Width - leftAndRight - newVisible.Width;
			}

			return newVisible;
		}

		/// <summary>
		/// Delivers a click in an inactive window to this view rather than using it only to
		/// activate the window.
		/// </summary>
		public override bool AcceptsFirstMouse (NSEvent theEvent)
		{
			return true;
		}
	}
}
