/*
 * Defines the slider view between the main container and a dock, together with the arguments of
 * its move event. A double-click toggles Collapsed, which raises OnCollapse or OnUncollapse. Mouse
 * drags on the slider, and drags forwarded from its nubbie, both go through Dragged and raise
 * OnDockSliderMoved with the mouse delta. Position is only stored here, and DockRoot saves and
 * restores it.
 */
using System;
using CoreGraphics;
using AppKit;
using Mac.Common.Dock.Nubbie;
using Mac.Common.Controls;
using Mirilix.Framework;

namespace Mac.Common.Dock.Slider
{
	public class DockSliderMovedEventArgs : EventArgs
	{
		public DockSliderMovedEventArgs() : base ()
		{
		}

		/// <summary>
		/// Dragged fills only Slider and Translated, so OldLocation and NewLocation keep their
		/// default values when the event comes from there.
		/// </summary>
		public CGPoint OldLocation
		{ get; set; }

		public CGPoint NewLocation
		{ get; set; }

		public CGPoint Translated
		{ get; set; }

		public DockSlider Slider
		{ get; set; }
	}
	/*
	 This class represents the slider between the main container and the dock.
	 It is also responsible for the nubbie
	*/
	public class DockSlider : BBViewLayerBacked
	{
		public delegate void DockSliderHandler(DockSlider pSlider);
		public delegate void DockSliderMovedHandler(DockSliderMovedEventArgs pArgs);
		#region ATTRIBUTES

		private Boolean m_bCollapsed;
		private BBNubbie m_oNubbie;
		private BBViewController m_oCenterControl;
		#endregion

		#region EVENTS
		
		public event DockSliderHandler OnCollapse;
		public event DockSliderHandler OnUncollapse;
		public event DockSliderMovedHandler OnDockSliderMoved;
		
		#endregion
		
		#region CONSTRUCTORS
		public DockSlider(CGRect pFrame) : base (pFrame)
		{
			m_bCollapsed = false;

			m_oNubbie = new BBNubbie();
			this.BackgroundColor = Constants.LIGHTEST_GREY;

			// Drags on the nubbie go through the same path as drags on the slider, so listeners
			// see one event for both.
			m_oNubbie.OnNubbieDragged += HandleOnNubbieDragged;
		}

		public DockSlider() : this(CGRect.Empty)
		{
		}
		#endregion

		private void HandleOnNubbieDragged(NSEvent pEvent)
		{
			Dragged (pEvent);
		}

		public BBNubbie Nubbie
		{
			get{ return m_oNubbie; }
		}
		
		public nfloat Position
		{ get; set; }

		/// <summary>
		/// Each assignment raises an event, even when the value does not change: OnCollapse for
		/// true, OnUncollapse for false.
		/// </summary>
		public Boolean Collapsed
		{
			get { return m_bCollapsed; }
			set{
				m_bCollapsed = value;
				if (m_bCollapsed)
				{
					if (null != OnCollapse)
					{
						OnCollapse(this);
					}
				}
				else if (null != OnUncollapse)
				{
					OnUncollapse(this);
				}
			}
		}
		
		public override void MouseUp (NSEvent theEvent)
		{
			// Only a mouse-up with ClickCount above 1 toggles the state, so a single click does
			// nothing.
			if (theEvent.ClickCount > 1)
			{
				Collapsed = !m_bCollapsed;
			}
		}

		public override void MouseDragged (NSEvent theEvent)
		{
			Dragged (theEvent);
		}

		private void Dragged(NSEvent theEvent)
		{
			DockSliderMovedEventArgs oArgs = new DockSliderMovedEventArgs ();
			oArgs.Slider = this;
			// The event carries the mouse delta, not a position: a drag of 5 points to the right
			// gives a DeltaX of 5.
			oArgs.Translated = new CGPoint (theEvent.DeltaX, theEvent.DeltaY);

			if (null != OnDockSliderMoved)
			{
				OnDockSliderMoved (oArgs);
			}
		}
	}
}
