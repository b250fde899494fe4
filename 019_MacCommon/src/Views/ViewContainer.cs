/*
 * Builds the main content area. From top to bottom it stacks a command bar 50 points high, a tool
 * strip container that takes the space in between and a status toolbar 32 points high. A top
 * toolbar and a separator are also added. When the command bar collapses, it is taken out of the
 * view tree and the vertical chain is rebuilt without it; when it expands, it is put back. The
 * current vertical constraints are kept in a field so that each rebuild can remove the old set
 * first. The width constraints and the command bar's horizontal constraints go on the window's
 * content view, so this view must already be in a window when they are added.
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
	public class ViewContainer : BBViewLayerBacked
	{
		private ToolStripContainer m_oToolStripContainer;
		private Mac.Common.ToolStrip.TopFixedToolbar m_oTopToolbar;
		
		/// <summary>
		/// The vertical chain that is currently active. CommandBarCollapsed removes it before
		/// adding a replacement.
		/// </summary>
		private NSLayoutConstraint[] _verticalConstraints;
		private BBViewLayerBacked     _topSeparator;

		public ViewContainer ()
		{
			// CommandBar is looked up through the application core's bar manager, so that bar must
			// exist when this view is built.
			CommandBar.OnBarCollapsed += CommandBarCollapsed;
		}

		public ToolStripContainer ToolStrip
		{
			get { return m_oToolStripContainer; }
		}

		public Common.GUI.Bar.ButtonBar CommandBar
		{
			get { return (Common.Application.AApplicationMac.Core.BarManager.ButtonBar as Common.GUI.Bar.ButtonBar); }
		}
		
		public StatusToolbar StatusToolbar
		{ get; private set; }

		/// <summary>
		/// Both branches remove the command bar view first. Re-adding it on expand therefore always
		/// starts from a view with no superview.
		/// </summary>
		private void CommandBarCollapsed (Boolean pCollapsed)
		{
			if (pCollapsed)
			{
				CommandBar.View.RemoveFromSuperview ();
				
				// The old chain still refers to the command bar, so it comes off before the
				// shorter chain goes on.
				RemoveConstraints (_verticalConstraints);

				NSMutableDictionary oViewDictionary = 
					NSMutableDictionary.FromObjectsAndKeys(
						new NSObject[] {m_oToolStripContainer, CommandBar.View, m_oTopToolbar, StatusToolbar, _topSeparator}, 
						new NSString[] {new NSString ("ToolStrip"), new NSString ("CommandBar"), new NSString ("TopToolbar"), new NSString ("Status"), new NSString
						("Separator")});

				// Without the command bar, a 600-point-high view gives the tool strip 600 - 32 =
				// 568 points.
				_verticalConstraints = 
					NSLayoutConstraint.FromVisualFormat ("V:|[ToolStrip][Status(==32)]|", NSLayoutFormatOptions.None, new NSDictionary (), oViewDictionary);

				AddConstraints (_verticalConstraints);
			}
			else
			{
				CommandBar.View.RemoveFromSuperview ();
				// Turns off autoresizing-mask constraints again before the view is re-added, so
				// only the explicit constraints below position it.
				CommandBar.View.TranslatesAutoresizingMaskIntoConstraints = false;
				
				RemoveConstraints (_verticalConstraints);
				
				AddSubview (CommandBar.View);

				NSMutableDictionary oViewDictionary = 
					NSMutableDictionary.FromObjectsAndKeys(
						new NSObject[] {m_oToolStripContainer, CommandBar.View, m_oTopToolbar, StatusToolbar, _topSeparator}, 
						new NSString[] {new NSString ("ToolStrip"), new NSString ("CommandBar"), new NSString ("TopToolbar"), new NSString ("Status"), new NSString
						("Separator")});

				// With the command bar back, a 600-point-high view gives the tool strip 600 - 50 -
				// 32 = 518 points.
				_verticalConstraints = 
					NSLayoutConstraint.FromVisualFormat ("V:|[CommandBar(==50)][ToolStrip][Status(==32)]|", NSLayoutFormatOptions.None, new NSDictionary (), oViewDictionary);
					
				AddConstraints (_verticalConstraints);

				NSLayoutConstraint[] commandBarHConstraints = 
					NSLayoutConstraint.FromVisualFormat ("|[CommandBar]|", NSLayoutFormatOptions.None, new NSDictionary (), oViewDictionary);

				// These constraints go on the window's content view, which requires this view to
				// be in a window at this point.
				Window.ContentView.AddConstraints (commandBarHConstraints);
			}
		}

		/// <summary>
		/// Builds the subviews and constraints once, on the first layout pass. Later passes only
		/// call the base layout.
		/// </summary>
		public override void Layout ()
		{
			if (null == m_oToolStripContainer)
			{
				m_oToolStripContainer = new ToolStripContainer ();
				AddSubview (m_oToolStripContainer);
				m_oToolStripContainer.TranslatesAutoresizingMaskIntoConstraints = false;
				m_oToolStripContainer.BackgroundColor = NSColor.Yellow;
				// Calling Layout directly makes the tool strip create its dock container right
				// away, instead of waiting for a later layout pass.
				m_oToolStripContainer.Layout ();
				
				m_oTopToolbar = new Common.ToolStrip.TopFixedToolbar ();
				m_oTopToolbar.TranslatesAutoresizingMaskIntoConstraints = false;
				AddSubview (m_oTopToolbar);
				
				_topSeparator = new BBViewLayerBacked();
				_topSeparator.BackgroundColor = NSColor.Black;
				_topSeparator.TranslatesAutoresizingMaskIntoConstraints = false;
				AddSubview (_topSeparator);
				
				ConstraintUtilities.ApplyEqualWidthConstraint(this, _topSeparator, this);

				AddSubview (CommandBar.View);
				CommandBar.View.TranslatesAutoresizingMaskIntoConstraints = false;
				CommandBar.BarView.BackgroundColor = Constants.LIGHT_GREY;

				StatusToolbar = new StatusToolbar();
				StatusToolbar.TranslatesAutoresizingMaskIntoConstraints = false;
				AddSubview (StatusToolbar);

				NSMutableDictionary oViewDictionary = 
					NSMutableDictionary.FromObjectsAndKeys(
						new NSObject[] {m_oToolStripContainer, CommandBar.View, m_oTopToolbar, StatusToolbar, _topSeparator}, 
						new NSString[] {new NSString ("ToolStrip"), new NSString ("CommandBar"), new NSString ("TopToolbar"), new NSString ("Status"), new NSString
						("Separator")});

				// TopToolbar and Separator are in the dictionary but not in this format string, so
				// the chain places only the command bar, the tool strip and the status toolbar
				// vertically.
				_verticalConstraints = 
					NSLayoutConstraint.FromVisualFormat ("V:|[CommandBar(==50)][ToolStrip][Status(==32)]|", NSLayoutFormatOptions.None, new NSDictionary (), oViewDictionary);
				
				AddConstraints (_verticalConstraints);

				// Width-equal constraints with multiplier 1 and constant 0, so each view is
				// exactly as wide as this container.
				NSLayoutConstraint lbarhConstraint = NSLayoutConstraint.Create (CommandBar.View, NSLayoutAttribute.Width, NSLayoutRelation.Equal, this,
				                                                                           NSLayoutAttribute.Width, 1, 0);

				NSLayoutConstraint tsRightConstraint = NSLayoutConstraint.Create (m_oToolStripContainer, NSLayoutAttribute.Width, NSLayoutRelation.Equal, this,
				                                                          NSLayoutAttribute.Width, 1, 0);

				NSLayoutConstraint oTopfixedRightConstraint = NSLayoutConstraint.Create (m_oTopToolbar, NSLayoutAttribute.Width, NSLayoutRelation.Equal, this,
				                                                          NSLayoutAttribute.Width, 1, 0);

				// These are added to the window's content view, the common ancestor of this
				// container and its subviews, so Window must not be null here.
				Window.ContentView.AddConstraint (lbarhConstraint);
				Window.ContentView.AddConstraint (tsRightConstraint);
				Window.ContentView.AddConstraint (oTopfixedRightConstraint);

				ConstraintUtilities.ApplyEqualWidthConstraint(this, StatusToolbar, this);
			}

			base.Layout ();
		}
	}
}
