// Stand-in for Apple's AppKit (Xamarin.Mac): NSBox.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A box holds its content view, which takes the views added to the box and is sized with it (below its
	/// title), and keeps its title and look.</summary>
	public class NSBox : NSView
	{
		NSView m_contentView;

		public NSBox () : base () { Init (); }
		public NSBox (CGRect frameRect) : base (frameRect) { Init (); }
		public NSBox (NSCoder coder) : base (coder) { Init (); }
		protected NSBox (NSObjectFlag t) : base (t) { Init (); }
		protected internal NSBox (IntPtr handle) : base (handle) { Init (); }

		void Init () => ContentView = new NSView (new CGRect (0, 0, Frame.Width, Frame.Height));

		public virtual NSView ContentView {
			get { return m_contentView; }
			set {
				m_contentView?.RemoveFromSuperview ();
				m_contentView = value;
				if (value != null) {
					base.AddSubview (value);
					SizeContentView ();
				}
			}
		}

		/// <summary>As AppKit's box does, a view added to the box goes into its content view.</summary>
		public override void AddSubview (NSView aView)
		{
			if (m_contentView == null || aView == m_contentView)
				base.AddSubview (aView);
			else
				m_contentView.AddSubview (aView);
		}

		public override CGRect Frame {
			get { return base.Frame; }
			set { base.Frame = value; SizeContentView (); }
		}

		// the content view fills the box below its title (a line of the system font's small size), as AppKit places it
		void SizeContentView ()
		{
			nfloat title = string.IsNullOrEmpty (m_title) || TitlePosition == NSTitlePosition.NoTitle ? 0 : NSFont.SystemFontOfSize (NSFont.SmallSystemFontSize).LineHeight;
			if (m_contentView != null)
				m_contentView.Frame = new CGRect (0, 0, Bounds.Width, (nfloat)Math.Max (0, Bounds.Height - title));
		}

		string m_title = string.Empty;
		public virtual string Title {
			get { return m_title; }
			set { m_title = value ?? string.Empty; SizeContentView (); }
		}
		public virtual NSTitlePosition TitlePosition { get; set; } = NSTitlePosition.AtTop;
		public virtual NSBoxType BoxType { get; set; }

		/// <summary>As AppKit sizes a separator: a line one point thick (across, unless its frame is taller than wide).</summary>
		public override CGSize IntrinsicContentSize =>
			BoxType != NSBoxType.NSBoxSeparator ? base.IntrinsicContentSize : Frame.Height > Frame.Width ? new CGSize (1, -1) : new CGSize (-1, 1);
		public virtual NSBorderType BorderType { get; set; }
		public virtual NSColor FillColor { get; set; }
		public virtual NSColor BorderColor { get; set; }
		public virtual nfloat BorderWidth { get; set; } = 1;
		public virtual nfloat CornerRadius { get; set; }
		public virtual bool Transparent { get; set; }
		public virtual CGRect BorderRect => Bounds;

		public virtual void SizeToFit () { }
	}
}
