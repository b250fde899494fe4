// Stand-in for Apple's AppKit (Xamarin.Mac): NSTextField.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A text field keeps its text and look in its cell; its editing events fire only when an edit is reported to it.</summary>
	public class NSTextField : NSControl
	{
		public NSTextField () : base () { }
		public NSTextField (CGRect frameRect) : base (frameRect) { }
		public NSTextField (NSCoder coder) : base (coder) { }
		protected NSTextField (NSObjectFlag t) : base (t) { }
		protected internal NSTextField (IntPtr handle) : base (handle) { }

		public event EventHandler Changed;
		public event EventHandler EditingBegan;
		public event EventHandler EditingEnded;

		internal override NSCell CreateCell ()
		{
			return new NSTextFieldCell { ControlView = this, Editable = true, Selectable = true, Bezeled = true, DrawsBackground = true, Font = NSFont.SystemFontOfSize (NSFont.SystemFontSize) };
		}

		public new NSTextFieldCell Cell {
			get { return base.Cell as NSTextFieldCell; }
			set { base.Cell = value; }
		}

		NSTextFieldCell TextCell => Cell as NSTextFieldCell ?? new NSTextFieldCell ();

		public virtual NSColor BackgroundColor { get { return TextCell.BackgroundColor; } set { TextCell.BackgroundColor = value; } }
		public virtual NSColor TextColor { get { return TextCell.TextColor; } set { TextCell.TextColor = value; } }
		public virtual bool DrawsBackground { get { return TextCell.DrawsBackground; } set { TextCell.DrawsBackground = value; } }
		public virtual string PlaceholderString { get { return TextCell.PlaceholderString; } set { TextCell.PlaceholderString = value; } }
		public virtual NSTextFieldBezelStyle BezelStyle { get { return TextCell.BezelStyle; } set { TextCell.BezelStyle = value; } }
		public virtual bool Bezeled { get { return Cell.Bezeled; } set { Cell.Bezeled = value; } }
		public virtual bool Bordered { get { return Cell.Bordered; } set { Cell.Bordered = value; } }
		public virtual bool Editable { get { return Cell.Editable; } set { Cell.Editable = value; } }
		public virtual bool Selectable { get { return Cell.Selectable; } set { Cell.Selectable = value; } }
		public virtual nfloat PreferredMaxLayoutWidth { get; set; }
		public virtual nint MaximumNumberOfLines { get; set; }
		public virtual NSTextFieldDelegate Delegate { get; set; }
		public virtual NSObject WeakDelegate { get { return Delegate; } set { Delegate = value as NSTextFieldDelegate; } }
		/// <summary>The handler asked first about a key command typed in the field; kept as set.</summary>
		public virtual NSControlCommand DoCommandBySelector { get; set; }
		/// <summary>The handler asked when the formatter refuses the typed text; kept as set.</summary>
		public virtual NSControlTextError DidFailToFormatString { get; set; }

		public virtual void SelectText (NSObject sender)
		{
			Window?.MakeFirstResponder (this);
		}

		public virtual void EndEditing (NSText textObj)
		{
			CurrentEditor = null;
			OnEditingEnded ();
		}

		public override bool AcceptsFirstResponder () { return Editable || Selectable; }

		/// <summary>A click on an enabled field that can be edited or selected is the field's: it begins editing (becomes
		/// its window's first responder). A label's or a disabled field's click goes on to the next responder.</summary>
		public override void MouseDown (NSEvent theEvent)
		{
			if (Enabled && AcceptsFirstResponder ())
				Window?.MakeFirstResponder (this);
			else
				base.MouseDown (theEvent);
		}

		/// <summary>The field editor's report that text was typed into the field: the field tells of it (Changed).</summary>
		[Export ("textDidChange:")]
		public virtual void DidChange (NSNotification notification) { Changed?.Invoke (this, EventArgs.Empty); }

		internal void OnEditingEnded () { EditingEnded?.Invoke (this, EventArgs.Empty); }

		public static NSTextField CreateLabel (string stringValue)
		{
			return new NSTextField { StringValue = stringValue, Editable = false, Selectable = false, Bezeled = false, DrawsBackground = false };
		}
	}
}
