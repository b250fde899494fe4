using System;
using System.Collections.Generic;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.PDFGraphics.Rendering;

namespace Mirilix.Core.Application
{
	/// <summary>
	/// Lays out the markup buttons of a page's markups, paints them and answers the mouse over them.
	/// Each markup's buttons stand in a row, in list order, to the right of the top right corner of
	/// the markup's screen rectangle, pButtonSize square and pButtonPadding apart.
	/// </summary>
	public abstract class AMarkupButtonManager
	{
		private readonly List<AMarkupButton> m_lButtons;
		private readonly int m_iButtonSize;
		private readonly int m_iButtonPadding;

		protected AMarkupButtonManager (List<AMarkupButton> pButtons, int pButtonSize, int pButtonPadding)
		{
			m_lButtons = pButtons ?? new List<AMarkupButton> ();
			m_iButtonSize = pButtonSize;
			m_iButtonPadding = pButtonPadding;
		}

		/// <summary>
		/// Paints one button into its outline (screen space).
		/// </summary>
		protected abstract void PaintButton (AMarkupButton pButton, BBRectangleF pButtonOutline, APDFGraphics pGraphics);

		/// <summary>
		/// Paints the buttons of the page's markups.
		/// </summary>
		public void DrawButtons (IDocumentContextCore pContext, Page pPage, APDFGraphics pGraphics)
		{
			if (pGraphics == null)
				return;
			foreach (var oPlaced in GetButtons (pContext, pPage))
				PaintButton (oPlaced.Button, oPlaced.Outline, pGraphics);
		}

		/// <summary>
		/// True when the screen point is over a button of the active page.
		/// </summary>
		public bool ProcessMouseMove (IDocumentContextCore pContext, BBPointF pScreenPoint)
		{
			return pContext != null && FindButton (pContext, pContext.ActivePage, pScreenPoint) != null;
		}

		/// <summary>
		/// Runs the button under the screen point, if any; true when one ran.
		/// </summary>
		public bool ButtonPressed (IDocumentContextCore pContext, Page pPage, BBPointF pScreenPoint)
		{
			var oPlaced = FindButton (pContext, pPage, pScreenPoint);
			if (oPlaced == null)
				return false;
			oPlaced.Button.Execute (pContext.DocumentCanvas, oPlaced.Markup);
			return true;
		}

		private PlacedButton FindButton (IDocumentContextCore pContext, Page pPage, BBPointF pScreenPoint)
		{
			foreach (var oPlaced in GetButtons (pContext, pPage))
			{
				if (oPlaced.Outline.Contains (pScreenPoint))
					return oPlaced;
			}
			return null;
		}

		private IEnumerable<PlacedButton> GetButtons (IDocumentContextCore pContext, Page pPage)
		{
			if (pContext == null || pContext.DocumentCanvas == null || pPage == null || m_lButtons.Count == 0)
				yield break;
			foreach (Annotation oAnn in pPage.Annotations)
			{
				var oMarkup = oAnn as AnnotationMarkup;
				if (oMarkup == null || oMarkup.Hidden)
					continue;
				BBRectangleF oRect = pContext.DocumentCanvas.PDFToScreen (oMarkup.Rect);
				float x = Math.Max (oRect.Left, oRect.Right) + m_iButtonPadding;
				float y = Math.Min (oRect.Top, oRect.Bottom);
				foreach (var oButton in m_lButtons)
				{
					if (!oButton.IsSupported (oMarkup) || !oButton.IsVisible (oMarkup))
						continue;
					yield return new PlacedButton (oButton, oMarkup, new BBRectangleF (x, y, m_iButtonSize, m_iButtonSize));
					x += m_iButtonSize + m_iButtonPadding;
				}
			}
		}

		private sealed class PlacedButton
		{
			public PlacedButton (AMarkupButton pButton, AnnotationMarkup pMarkup, BBRectangleF pOutline)
			{
				Button = pButton;
				Markup = pMarkup;
				Outline = pOutline;
			}

			public AMarkupButton Button { get; }
			public AnnotationMarkup Markup { get; }
			public BBRectangleF Outline { get; }
		}
	}
}
