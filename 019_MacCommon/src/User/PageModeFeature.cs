/*
 * Toolbar view-mode feature that pairs one page layout with one zoom-fit mode. Triggering it
 * applies both to the active view manager's document view and does nothing if there is none.
 * Selected reports true only when the active document already uses exactly this layout and scale.
 * This lets several such features in a toolbar group mark the one in effect.
 */
using System;
using Mirilix.Core.Localization;
using Mirilix.PDF;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.PDF.Framework.User;
using ValviDor.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Types.Core.Enums;
using Mac.Common.Application;
using Mac.Common.Windows.View;

namespace Mac.Common.User
{
	public class PageModeFeature : Feature
	{
        private bool _isGpuAccelerated = true;
		private PageLayoutEnum _pageLayout;
		private ZoomFitEnu _zoomFit;

        public PageModeFeature(
			string pKey, 
			ThemedIcon pIcon,
			string pDisplayString,
			FeatureGroups pFeatureGroup, 
			PageLayoutEnum pPageLayout,
			ZoomFitEnu pZoomFit,
            bool pIsGpuAccelerated = true)
			: base(pKey, pIcon, pDisplayString, null, FeatureToolbarType.ViewMode, pFeatureGroup)
        {
            _isGpuAccelerated = pIsGpuAccelerated;
			_pageLayout = pPageLayout;
			_zoomFit = pZoomFit;
        }

		protected override void FeatureHandler(object sender, EventArgs e)
		{
			ViewManager viewManager = AApplicationMac.Core.ActiveViewManager;
			if (viewManager != null)
			{
				// Layout and scale are set in a single call, matching the pair that Selected
				// compares.
				viewManager.DocumentView.SetPageLayoutAndScaleType(_pageLayout, _zoomFit);
			}
		}

		public override bool Selected
		{
			get
			{
				var documentContext = AApplicationMac.Core.ActiveDocumentContext;
				if (documentContext == null)
					return false;

				// Both values must match: a document with the same layout but a different scale
				// type reports false. With no active document, the result is false as well.
				return documentContext.PageLayout == _pageLayout && documentContext.ScaleType == _zoomFit;
			}
		}
	}
}
