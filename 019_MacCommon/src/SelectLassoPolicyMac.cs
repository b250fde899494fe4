/*
 * Lasso-selection policy that repaints a rectangle by passing it to the active document canvas as
 * an interaction refresh.
 */
using Mirilix.Core.Graphics;
using Mirilix.Framework.Views;
using Mac.Common.Application;
using Mirilix.Core.Framework.DocumentView;
using PlatformCommon;

namespace Mac.Common
{
	public class SelectLassoPolicyMac : ISelectLassoPolicy
	{
		public SelectLassoPolicyMac ()
		{
		}

		public void RefreshRect (BBRectangleF pRect)
		{
			(AApplicationMac.Core.ActiveDocumentContext.DocumentCanvas as IDocumentCanvas).RefreshFromInteraction(pRect);
		}
	}
}
