/*
 * A layer-backed view that asks an optional delegate for one cursor and the area it applies to. It
 * rebuilds that cursor rectangle whenever AppKit resets cursor rects.
 */
using System;
using AppKit;
using SelleTro.Framework;
using CoreGraphics;

namespace Mac.Common.Dock
{
	public class DockPanelView : BBViewLayerBacked
	{
		public interface IDockPanelViewDelegate
		{
			NSCursor GetCursor();

			CGRect GetCursorArea();
		}

		/// <summary>
		/// Held weakly, so this view does not keep its delegate alive. It stays null when the
		/// parameterless constructor is used.
		/// </summary>
		private WeakReference<IDockPanelViewDelegate> m_oPanelDelegate;

		public DockPanelView(CGRect pFrame, IDockPanelViewDelegate pDelegate = null) : base(pFrame)
		{
			m_oPanelDelegate = new WeakReference<IDockPanelViewDelegate>(pDelegate);
		}

		public DockPanelView() : base()
		{

		}

		public override void ResetCursorRects()
		{
			base.ResetCursorRects();

			// The `?.` covers both a missing reference and a collected delegate. In either case
			// only the base cursor rects remain.
			IDockPanelViewDelegate oDelegate = m_oPanelDelegate?.GetTarget();
			if (oDelegate == null)
				return;

			CGRect rect = oDelegate.GetCursorArea();

			NSCursor oCursor = oDelegate.GetCursor();
			oCursor.SetOnMouseEntered(true);
			oCursor.SetOnMouseExited(true);

			AddCursorRect(rect, oCursor);
		}
	}
}
