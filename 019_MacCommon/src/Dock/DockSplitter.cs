/*
 * A dock panel holding two child panels, split horizontally or vertically. SetRoot passes the root
 * down to both children, with this splitter as their parent, and then adds their views as
 * subviews. The split distance and ratio fields start at -1, which marks them as not yet set.
 */
using AppKit;
using CoreGraphics;
using Foundation;

namespace Mac.Common.Dock
{
	public class DockSplitter : DockPanelBase
	{
		public enum DockSplitterDirection
		{
			Horizontal,
			Vertical
		}

		private DockPanelBase m_oPanel1;
		private DockPanelBase m_oPanel2;
		private DockSplitterDirection m_eSplitDirection;
		private int m_iSplitDistance;
		private float m_fSplitRatio;

		private int m_iLoadedSplitDistance;
		private float m_fLoadedSplitRatio;

		private bool m_bSliding;

		public DockSplitter(DockPanelBase pPanel1, DockPanelBase pPanel2, DockSplitterDirection pSplitDirection)
		{
			m_oPanel1 = pPanel1;
			m_oPanel2 = pPanel2;
			m_eSplitDirection = pSplitDirection;
			m_iSplitDistance = -1;
			m_fSplitRatio = -1;
			m_iLoadedSplitDistance = -1;
			m_fLoadedSplitRatio = -1;
			m_bSliding = false;
		}


		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			DockView.BackgroundColor = Constants.LIGHT_GREY;
		}

		/// <summary>
		/// The children are given the root before their views are added, so each child is attached
		/// before it appears in the hierarchy.
		/// </summary>
		public override void SetRoot(DockRoot pRoot, DockPanelBase pParent)
		{
			base.SetRoot(pRoot, pParent);
			m_oPanel1.SetRoot(pRoot, this);
			m_oPanel2.SetRoot(pRoot, this);

			AddPanels();
		}


		private void AddPanels()
		{
			View.AddSubview(m_oPanel1.View);
			View.AddSubview(m_oPanel2.View);
		}
	}
}
