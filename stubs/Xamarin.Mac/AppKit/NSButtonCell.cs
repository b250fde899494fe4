// Stand-in for Apple's AppKit (Xamarin.Mac): NSButtonCell.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A button's cell: title, state, button type and bezel; a click moves the cell to its next state, whatever its type (a radio cell only turns on).</summary>
	public class NSButtonCell : NSActionCell
	{
		string m_title = string.Empty;
		NSAttributedString m_attributedTitle;

		public NSButtonCell () : base () { }
		public NSButtonCell (string aString) : base () { m_title = aString ?? string.Empty; }
		public NSButtonCell (NSImage image) : base (image) { }
		public NSButtonCell (NSCoder coder) : base (coder) { }
		protected NSButtonCell (NSObjectFlag t) : base (t) { }
		protected internal NSButtonCell (IntPtr handle) : base (handle) { }

		public override string Title {
			get { return m_title; }
			set { m_title = value ?? string.Empty; m_attributedTitle = null; }
		}

		public virtual NSAttributedString AttributedTitle {
			get { return m_attributedTitle ?? new NSAttributedString (m_title); }
			set { m_title = value?.Value ?? string.Empty; m_attributedTitle = value; }
		}

		public virtual NSButtonType ButtonType { get; private set; } = NSButtonType.MomentaryPushIn;
		public virtual NSBezelStyle BezelStyle { get; set; }
		public virtual NSCellImagePosition ImagePosition { get; set; }
		public virtual NSImageScale ImageScale { get; set; }
		public virtual bool AllowsMixedState { get; set; }
		public virtual bool Transparent { get; set; }
		public virtual string KeyEquivalent { get; set; } = string.Empty;
		public virtual NSColor BackgroundColor { get; set; }

		public override string StringValue {
			get { return State == NSCellStateValue.On ? "1" : State == NSCellStateValue.Mixed ? "-1" : "0"; }
			set { State = value == "1" ? NSCellStateValue.On : value == "-1" ? NSCellStateValue.Mixed : NSCellStateValue.Off; }
		}

		public override double DoubleValue {
			get { return (double)(long)State; }
			set { State = value > 0 ? NSCellStateValue.On : value < 0 ? NSCellStateValue.Mixed : NSCellStateValue.Off; }
		}

		/// <summary>As AppKit makes a button's cell: bordered (its bezel drawn) until told otherwise.</summary>
		public override bool Bordered { get; set; } = true;

		/// <summary>As AppKit sizes a button's cell from what it shows: a check box's or a radio button's box with its
		/// margin and its title beside it; another button's title in its font (estimated) beside its image, in a bezel 21
		/// high with its margins when it is bordered; a button with neither as NSCell.</summary>
		public override CGSize CellSize {
			get {
				var font = Font ?? NSFont.SystemFontOfSize (NSFont.SystemFontSize);
				nfloat text = Title.Length == 0 || ImagePosition == NSCellImagePosition.ImageOnly ? 0 : font.WidthOf (Title);
				if (ButtonType == NSButtonType.Switch || ButtonType == NSButtonType.Radio)
					return new CGSize (18 + (text > 0 ? 4 + text : 0), 18);
				var image = base.CellSize;
				if (text == 0)
					return image;
				nfloat width = text + image.Width + (image.Width > 0 ? 4 : 0), height = (nfloat)Math.Max (font.LineHeight, image.Height);
				return Bordered ? new CGSize (width + 24, Math.Max (21, height)) : new CGSize (width + 4, height);
			}
		}

		public virtual void SetButtonType (NSButtonType aType)
		{
			ButtonType = aType;
		}

		public virtual void SetFont (NSFont font)
		{
			Font = font;
		}

		/// <summary>As AppKit's, a click moves a cell's state on whatever its button type (a radio cell only turns on); the
		/// type tells only whether the button shows its state.</summary>
		internal void Toggle ()
		{
			switch (ButtonType) {
			case NSButtonType.Radio:
				State = NSCellStateValue.On;
				break;
			default:
				if (State == NSCellStateValue.Off)
					State = NSCellStateValue.On;
				else if (State == NSCellStateValue.On && AllowsMixedState)
					State = NSCellStateValue.Mixed;
				else
					State = NSCellStateValue.Off;
				break;
			}
		}

		public virtual void PerformClick (NSObject sender)
		{
			Toggle ();
			if (ControlView is NSControl c)
				c.OnActivated ();
			else
				NSControl.SendActionToTarget (Action, Target, this);
		}

		public virtual CGRect DrawTitle (NSAttributedString title, CGRect frame, NSView controlView) { return frame; }
		public virtual void DrawImage (NSImage image, CGRect frame, NSView controlView) { }
		public virtual void DrawBezelWithFrame (CGRect frame, NSView controlView) { }
	}
}
