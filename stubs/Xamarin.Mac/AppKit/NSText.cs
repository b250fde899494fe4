// Stand-in for Apple's AppKit (Xamarin.Mac): NSText.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>Text being edited: its string, selection and look.</summary>
	public class NSText : NSView
	{
		string m_value = string.Empty;
		NSRange m_selected;

		public NSText () : base () { }
		public NSText (CGRect frameRect) : base (frameRect) { }
		public NSText (NSCoder coder) : base (coder) { }
		protected NSText (NSObjectFlag t) : base (t) { }
		protected internal NSText (IntPtr handle) : base (handle) { }

		public virtual string Value {
			get { return m_value; }
			set { m_value = value ?? string.Empty; ClampSelection (); }
		}

		/// <summary>The selection, kept within the text.</summary>
		public virtual NSRange SelectedRange {
			get { return m_selected; }
			set { m_selected = value; ClampSelection (); }
		}

		void ClampSelection ()
		{
			nint len = Value.Length;
			nint loc = (nint)Math.Min (Math.Max (0, (long)m_selected.Location), (long)len);
			m_selected = new NSRange (loc, (nint)Math.Min (Math.Max (0, (long)m_selected.Length), (long)(len - loc)));
		}

		public virtual bool Editable { get; set; } = true;
		public virtual bool Selectable { get; set; } = true;
		public virtual bool RichText { get; set; } = true;
		public virtual bool DrawsBackground { get; set; } = true;
		public virtual bool HorizontallyResizable { get; set; }
		public virtual bool VerticallyResizable { get; set; } = true;
		public virtual CGSize MinSize { get; set; }
		public virtual CGSize MaxSize { get; set; }
		public virtual NSColor BackgroundColor { get; set; }
		public virtual NSColor TextColor { get; set; }
		public virtual NSFont Font { get; set; }
		public virtual NSTextAlignment Alignment { get; set; }

		[Export ("selectAll:")]
		public virtual void SelectAll (NSObject sender) => SelectedRange = new NSRange (0, Value.Length);

		/// <summary>Replaces the characters in the range and puts the insertion point after the new text.</summary>
		public virtual void Replace (NSRange range, string aString)
		{
			string text = Value;
			nint loc = (nint)Math.Min (Math.Max (0, (long)range.Location), text.Length);
			nint len = (nint)Math.Min (Math.Max (0, (long)range.Length), (long)(text.Length - loc));
			Value = text.Substring (0, (int)loc) + (aString ?? string.Empty) + text.Substring ((int)(loc + len));
			m_selected = new NSRange (loc + (aString ?? string.Empty).Length, 0);
		}

		/// <summary>Raised when the text stops being edited (it gives up first responder), once an edit.</summary>
		public event EventHandler TextDidEndEditing;
		bool m_editing;

		public override bool AcceptsFirstResponder () => Editable || Selectable;

		public override bool BecomeFirstResponder ()
		{
			m_editing = base.BecomeFirstResponder ();
			return m_editing;
		}

		public override bool ResignFirstResponder ()
		{
			if (!base.ResignFirstResponder ())
				return false;
			if (m_editing) {
				m_editing = false;
				TextDidEndEditing?.Invoke (this, EventArgs.Empty);
			}
			return true;
		}

		/// <summary>As AppKit does, a click on text that can be edited or selected makes it first responder.</summary>
		public override void MouseDown (NSEvent theEvent)
		{
			if (AcceptsFirstResponder ())
				Window?.MakeFirstResponder (this);
			else
				base.MouseDown (theEvent);
		}

		public virtual void DidChangeText () { }
	}
}
