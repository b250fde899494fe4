
/*
 * Mac drawing hook for smooth curves, where adding, removing and rect refresh do nothing, so the
 * only effect is that a layer refresh asks the active document's canvas to redraw.
 */
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Annots;

using PlatformCommon;

using Mirilix.Framework.Views;
using Mirilix.Core.Framework.DocumentView;

using Mac.Common.Application;

namespace Mac.Common
{
	public class DrawSmoothCurveMac : DrawSmoothCurve
	{
		public DrawSmoothCurveMac ()
		{ }

		public override void AddDrawingLayer ()
		{
		}

		public override void RemoveDrawingLayer ()
		{
		}

		public override void RefreshLayer ()
		{
			var docContext = AApplicationBase.Core.ActiveDocumentContext;
			(docContext.DocumentCanvas as IDocumentCanvas).RefreshFromInteraction ();
		}

		public override void RefreshRect(BBPointF p1, BBPointF p2, BBPointF p3)
		{

		}
	}
}
