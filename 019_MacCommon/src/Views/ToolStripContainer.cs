/*
 * Hosts the dock panel container in a flipped, layer-backed view. On the first layout pass it
 * creates the container, records it on the application core and pins its view to all four edges.
 * It then assigns the container's constraints and loads the left, right and bottom docks in that
 * order. Later passes go straight to the base layout.
 */
using System;
using AppKit;
using CoreGraphics;
using Mac.Common.Controls;
using Mac.Common.Dock;
using Foundation;
using MacUIControls;
using Mirilix.Foundation.Core.DockTabs;
using Mac.Common.Markup.Toolbar;
using Mac.Common.Dock.Slider;
using Mac.Common.Dock.Nubbie;
using Mac.Common.Markup;

namespace Mac.Common.Views
{
	public class ToolStripContainer : BBViewLayerBacked
	{
		public ToolStripContainer() : base ()
		{
		}

		private DockPanelContainer m_oDockContainer;
		private MarkupToolbar m_oMarkupToolbar;
		public DockPanelContainer DockContainer
		{
			get { return m_oDockContainer; }
		}

		/// <summary>
		/// A flipped view puts the origin at the top left, so y grows downward.
		/// </summary>
		public override Boolean IsFlipped
		{
			get { return true; }
		}

		public override void Layout ()
		{
			// The null check makes this setup run once, on the first layout pass.
			if (null == m_oDockContainer)
			{
				m_oDockContainer = new DockPanelContainer ();
				// The container is stored on the application core, so code outside this view can
				// reach it.
				Common.Application.AApplicationMac.Core.DockContainer = m_oDockContainer;
				this.AddSubview (m_oDockContainer.View);

				m_oDockContainer.View.TranslatesAutoresizingMaskIntoConstraints = false;
				
				NSMutableDictionary oViewDictionary = 
					NSMutableDictionary.FromObjectsAndKeys(
						new NSObject[] {m_oDockContainer.View}, new NSString[] {new NSString ("DockPanel")});
				
				NSLayoutConstraint[] horzConstraints = 
					NSLayoutConstraint.FromVisualFormat ("|[DockPanel]|", NSLayoutFormatOptions.None, new NSDictionary (), oViewDictionary);
				NSLayoutConstraint[] vertConstraints = 
					NSLayoutConstraint.FromVisualFormat ("V:|[DockPanel]|", NSLayoutFormatOptions.None, new NSDictionary (), oViewDictionary);
				
				AddConstraints (vertConstraints);
				AddConstraints (horzConstraints);

				// The container view is already in this view and pinned to its edges before its
				// own constraints are assigned and the docks load into it.
				m_oDockContainer.AssignConstraints ();
				
				m_oDockContainer.LeftDock.Load ();
				m_oDockContainer.RightDock.Load ();
				m_oDockContainer.BottomDock.Load ();
			}
			// The base layout runs on every pass, whether or not the setup above ran.
			base.Layout ();
		}
	}
}
