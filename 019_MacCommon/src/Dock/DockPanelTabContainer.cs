/*
 * Stacks dock tab views inside one layer-backed container. Each tab's view is constrained to fill
 * the container, so all tabs occupy the same area.
 */
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Mirilix.Foundation.Core.DockTabs;

using Mac.Common;
using MacUIControls;

namespace Mac.Common.Dock
{
	public class DockPanelTabContainer : BBViewLayerBacked
	{
		#region - Members -

		private List<IDockTab> m_oDockTabs;


		#endregion

		public DockPanelTabContainer()
		{
			m_oDockTabs = new List<IDockTab>();
		}

		#region - Public Methods -

		public void AddTab(IDockTab pTab)
		{
			// Only DockTab instances have a view to embed. Any other IDockTab is ignored and is
			// not recorded in the list.
			var oTab = pTab as DockTab;
			if (oTab != null)
			{
				AddSubview(oTab.View);
				oTab.View.TranslatesAutoresizingMaskIntoConstraints = false;
				ConstraintUtilities.ApplyFillConstraint(this, oTab.View, this);
				m_oDockTabs.Add(pTab);
			}
		}


		#endregion

	}
}
