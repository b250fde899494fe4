// Stand-in for Apple's AppKit (Xamarin.Mac): NSBox.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A box holds its content view and keeps its title and look.</summary>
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
				if (value != null)
					AddSubview (value);
			}
		}

		public virtual string Title { get; set; } = string.Empty;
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
