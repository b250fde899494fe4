using System;
using AppKit;
using Foundation;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Scrolling
{
	/// <inheritdoc />
	/// <summary>
	/// Extended version of the NSScrollView, to assist the DynamicPropertiesToolbar
	/// </summary>
	[Register("DynamicPropertiesToolbarScrollView")]
	internal class DynamicPropertiesToolbarScrollView : NSScrollView
	{
		#region Properties
		/// <summary>
		/// The getter always reports Overlay whatever was assigned, so the system preference for
		/// legacy scrollers cannot make the bar take layout space; the setter still forwards so
		/// AppKit keeps its own state.
		/// </summary>
		public override NSScrollerStyle ScrollerStyle
		{
			get => NSScrollerStyle.Overlay;
			set => base.ScrollerStyle = value;
		}

		/// <summary>
		/// Hides the base property; returns null if a scroller of another type is ever assigned to
		/// the base slot.
		/// </summary>
		public DynamicPropertiesToolbarScroller HorizontalScroller => base.HorizontalScroller as DynamicPropertiesToolbarScroller;

		public DynamicPropertiesToolbarScroller VerticalScroller => base.VerticalScroller as DynamicPropertiesToolbarScroller;
		#endregion

		public DynamicPropertiesToolbarScrollView()
		{
			Initialize();
		}

		public DynamicPropertiesToolbarScrollView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public DynamicPropertiesToolbarScrollView(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		#region Private Helpers
		private void Initialize()
		{
			// Layout comes only from explicit constraints set by the toolbar.
			TranslatesAutoresizingMaskIntoConstraints = false;

			ScrollerKnobStyle = NSScrollerKnobStyle.Default;
			ScrollerStyle = NSScrollerStyle.Overlay;

			BorderType = NSBorderType.NoBorder;
			DrawsBackground = false;
			HasVerticalScroller = false;
			// Only horizontal scrolling is enabled; a vertical scroller is still installed so both
			// typed accessors return non-null.
			HasHorizontalScroller = true;
			AutohidesScrollers = true;

			AutomaticallyAdjustsContentInsets = false;

			// Assigned last so the custom scrollers replace any created by the settings above.
			base.HorizontalScroller = new DynamicPropertiesToolbarScroller();
			base.VerticalScroller = new DynamicPropertiesToolbarScroller();
		}
		#endregion
	}

	/// <inheritdoc />
	/// <summary>
	/// Provides an overriden drawing and hit test to make the scrollbar essentially transparent to unassisted hit tests
	/// This effectively makes the scroll bar act as a completely separate 'control layer', but disconnected from the
	/// actual UI control.
	/// </summary>
	internal class DynamicPropertiesToolbarScroller : NSScroller
	{
		#region Properties
		public override bool Hidden
		{
			get => base.Hidden;
			set
			{
				// Raised before the base value changes, so handlers reading Hidden still see the
				// previous state; it fires on every assignment, even when the value is unchanged.
				ScrollerHiddenChanged?.Invoke(this, new ScrollerChangeEventArgs(value));
				base.Hidden = value;
			}
		}

		/// <summary>
		/// Event that triggers when the scroller hidden state has changed
		/// </summary>
		public event EventHandler<ScrollerChangeEventArgs> ScrollerHiddenChanged;
		#endregion

		internal DynamicPropertiesToolbarScroller()
		{
			TranslatesAutoresizingMaskIntoConstraints = false;
		}

		/// <summary>
		/// Empty body keeps the scroller invisible even while scrolling.
		/// </summary>
		public override void DrawRect(CoreGraphics.CGRect dirtyRect)
		{
			// Do not draw the scroll bar for this
		}

		/// <summary>
		/// Returning null lets clicks over the scroller reach the views beneath it.
		/// </summary>
		public override NSView HitTest(CoreGraphics.CGPoint aPoint)
		{
			// Do not allow the scroll bar to block UI interaction
			return null;
		}
	}

	public class ScrollerChangeEventArgs : EventArgs
	{
		private readonly bool _scrollerHidden;

		public ScrollerChangeEventArgs(bool pScrollerHidden)
		{
			_scrollerHidden = pScrollerHidden;
		}

		public bool ScrollerHidden => _scrollerHidden;
	}
}
