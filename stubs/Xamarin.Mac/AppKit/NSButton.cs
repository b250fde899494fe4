// Stand-in for Apple's AppKit (Xamarin.Mac): NSButton.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A button keeps its title, image, type and state in its cell; PerformClick moves the state as a click would (a radio button
	/// turns off the others of its group) and fires Activated.</summary>
	public class NSButton : NSControl
	{
		public NSButton () : base () { }
		public NSButton (CGRect frameRect) : base (frameRect) { }
		public NSButton (NSCoder coder) : base (coder) { }
		protected NSButton (NSObjectFlag t) : base (t) { }
		protected internal NSButton (IntPtr handle) : base (handle) { }

		internal override NSCell CreateCell ()
		{
			return new NSButtonCell { ControlView = this };
		}

		NSButtonCell ButtonCell => Cell ?? new NSButtonCell ();

		public new NSButtonCell Cell {
			get { return base.Cell as NSButtonCell; }
			set { base.Cell = value; if (value != null) value.ControlView = this; }
		}

		public virtual string Title { get { return ButtonCell.Title; } set { ButtonCell.Title = value; } }
		public virtual NSAttributedString AttributedTitle { get { return ButtonCell.AttributedTitle; } set { ButtonCell.AttributedTitle = value; } }
		public virtual NSImage Image { get { return ButtonCell.Image; } set { ButtonCell.Image = value; } }
		public virtual NSCellStateValue State { get { return Cell.State; } set { Cell.State = value; } }
		public virtual NSBezelStyle BezelStyle { get { return ButtonCell.BezelStyle; } set { ButtonCell.BezelStyle = value; } }
		public virtual bool Bordered { get { return ButtonCell.Bordered; } set { ButtonCell.Bordered = value; } }
		public virtual NSCellImagePosition ImagePosition { get { return ButtonCell.ImagePosition; } set { ButtonCell.ImagePosition = value; } }
		public virtual NSImageScale ImageScaling { get { return ButtonCell.ImageScale; } set { ButtonCell.ImageScale = value; } }
		public virtual bool AllowsMixedState { get { return ButtonCell.AllowsMixedState; } set { ButtonCell.AllowsMixedState = value; } }
		public virtual bool Transparent { get { return ButtonCell.Transparent; } set { ButtonCell.Transparent = value; } }
		public virtual string KeyEquivalent { get { return ButtonCell.KeyEquivalent; } set { ButtonCell.KeyEquivalent = value; } }
		public virtual NSEventModifierMask KeyEquivalentModifierMask { get; set; }
		public virtual NSImage AlternateImage { get; set; }
		public virtual bool ImageHugsTitle { get; set; }

		/// <summary>As AppKit sizes a button: its cell's size, from its title and image (none when it shows neither).</summary>
		public override CGSize IntrinsicContentSize {
			get {
				var size = Cell?.CellSize ?? CGSize.Empty;
				return size.Width > 0 ? size : base.IntrinsicContentSize;
			}
		}

		public virtual void SetButtonType (NSButtonType aType)
		{
			ButtonCell.SetButtonType (aType);
		}

		public override void PerformClick (NSObject sender)
		{
			if (!Enabled)
				return;
			ButtonCell.Toggle ();
			// as AppKit groups the radio buttons of one superview that send the same action: the others turn off
			if (ButtonCell.ButtonType == NSButtonType.Radio && Superview != null)
				foreach (var other in Superview.Subviews)
					if (other != this && other is NSButton radio && radio.Cell?.ButtonType == NSButtonType.Radio && radio.Action == Action)
						radio.State = NSCellStateValue.Off;
			OnActivated ();
		}

		/// <summary>As AppKit tracks a click on the button until the mouse goes up: the button is performed as PerformClick
		/// does it (its state moved first, whatever its type).</summary>
		public override void MouseDown (NSEvent theEvent) => PerformClick (this);

		/// <summary>The button's click took its mouse up.</summary>
		public override void MouseUp (NSEvent theEvent) { }

		public static NSButton CreateButton (string title, NSObject target, Selector action)
		{
			return new NSButton { Title = title, Target = target, Action = action };
		}

		public static NSButton CreateCheckbox (string title, NSObject target, Selector action)
		{
			var b = CreateButton (title, target, action);
			b.SetButtonType (NSButtonType.Switch);
			return b;
		}
	}
}
