// Stand-in for Apple's AppKit (Xamarin.Mac): NSTextField.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A text field keeps its text and look in its cell; while it is first responder a field editor edits it.</summary>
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

		NSTextFieldCell TextCell => Cell ?? new NSTextFieldCell ();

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

		/// <summary>As AppKit sizes a field: a line of its font high, with the bezel's or border's margin; a label (a field
		/// that cannot be edited) is as wide as its text in its font (estimated) with its margins, an editable field has no
		/// width of its own.</summary>
		public override CGSize IntrinsicContentSize {
			get {
				var font = Font ?? NSFont.SystemFontOfSize (NSFont.SystemFontSize);
				nfloat margin = Bezeled || Bordered ? 6 : 0;
				return new CGSize (Editable ? -1 : font.WidthOf (StringValue) + 4 + margin, font.LineHeight + margin);
			}
		}

		/// <summary>A label's new text that changes its natural size lays out again the views that hold its constraints; as
		/// AppKit's, a field being edited shows new text set on it in its editor, the caret at the end.</summary>
		public override string StringValue {
			get { return base.StringValue; }
			set {
				var before = IntrinsicContentSize;
				base.StringValue = value;
				if (CurrentEditor != null && CurrentEditor.Value != base.StringValue)
					CurrentEditor.Replace (new NSRange (0, CurrentEditor.Value.Length), base.StringValue);
				if (!TranslatesAutoresizingMaskIntoConstraints && !before.Equals (IntrinsicContentSize))
					InvalidateIntrinsicContentSize ();
			}
		}

		/// <summary>As AppKit's selectText:, the field becomes first responder (beginning an edit when it has none) and all of
		/// its editor's text is selected, so the next key replaces it.</summary>
		public virtual void SelectText (NSObject sender)
		{
			if (Window?.MakeFirstResponder (this) == true)
				SelectAll (sender);
		}

		public virtual void EndEditing (NSText textObj)
		{
			CurrentEditor = null;
			OnEditingEnded ();
		}

		// the editor whose edit has begun (told EditingBegan)
		NSText m_begun;

		/// <summary>As AppKit's field editor edits the field: the field made first responder is given an editor (a text
		/// view of its text, all of it selected) in CurrentEditor, which takes the keys typed into the field (those it does
		/// not take, as Escape, go on up the field's responder chain); Up and Down move the caret to the start and the end;
		/// each edit of its text is the field's (the delegate and Changed are told), the edit's first after EditingBegan
		/// (the delegate too). Tab, Shift-Tab, Return, Escape, Up, Down, Home, End, Page Up and Page Down are offered first to
		/// DoCommandBySelector and the delegate's control:textView:doCommandBySelector:, and do nothing more when answered
		/// (Home, End and the page keys unanswered leave the caret, as the editor does). Return, Tab or the field giving up first
		/// responder end the edit (EditingEnded); Return then sends the field's action or, when the field sends none, goes on to the
		/// window, which presses its default button (a page field's Return goes to its page and leaves its dialog open),
		/// Tab and Shift-Tab make the next and previous key view first responder. Told to become first responder by its
		/// caller, as by its window, the field begins editing with its editor the window's first responder (the field stands
		/// for it there), so the keys typed next reach it.</summary>
		public override bool BecomeFirstResponder ()
		{
			if (!base.BecomeFirstResponder ())
				return false;
			if (Editable) {
				CurrentEditor = MakeEditor ();
				Window?.TakeFirstResponder (this);
			}
			return true;
		}

		// as AppKit's field editor, its next responder is the field it edits
		NSText MakeEditor () => new NSTextView { Value = StringValue, SelectedRange = new NSRange (0, (StringValue ?? string.Empty).Length), NextResponder = this };

		public override bool ResignFirstResponder ()
		{
			if (!base.ResignFirstResponder ())
				return false;
			if (CurrentEditor != null)
				EndEditing (CurrentEditor);
			return true;
		}

		public override void KeyDown (NSEvent theEvent)
		{
			string chars = theEvent.Characters ?? string.Empty;
			if (!Editable || Window?.FirstResponder != this || (theEvent.ModifierFlags & NSEventModifierMask.CommandKeyMask) != 0)
				base.KeyDown (theEvent);
			else if (NSTextView.Offer (theEvent, command => DoCommandBySelector?.Invoke (this, CurrentEditor as NSTextView, command) == true
				|| Delegate?.DoCommandBySelector (this, CurrentEditor as NSTextView, command) == true))
				return;
			else if (chars == "\r" || chars == "\u0003") {
				if (CurrentEditor != null)
					EndEditing (CurrentEditor);
				if (!OnActivated ())
					Window?.KeyDown (theEvent);
			} else if (chars == "\t" || chars == "\u0019") {
				// the window the field was in: ending the edit may take the field out of it
				var window = Window;
				if (CurrentEditor != null)
					EndEditing (CurrentEditor);
				window.SelectKeyView (this, chars == "\t");
			} else
				Edit (editor => {
					if (chars == "\uF700" || chars == "\uF701")
						editor.SelectedRange = new NSRange (chars == "\uF700" ? 0 : editor.Value.Length, 0);
					else
						editor.KeyDown (theEvent);
				});
		}

		void Edit (Action<NSTextView> pEdit)
		{
			var editor = (NSTextView)(CurrentEditor ?? (CurrentEditor = MakeEditor ()));
			// as AppKit's, every edit of the text is told, even one that leaves it reading the same (1 typed over 1)
			bool edited = false;
			EventHandler onEdit = (s, e) => edited = true;
			editor.TextStorage.TextStorageDidProcessEditing += onEdit;
			pEdit (editor);
			editor.TextStorage.TextStorageDidProcessEditing -= onEdit;
			if (edited) {
				if (m_begun != editor) {
					m_begun = editor;
					var began = new NSNotification ("NSControlTextDidBeginEditingNotification", this, null);
					Delegate?.EditingBegan (began);
					EditingBegan?.Invoke (began, EventArgs.Empty);
				}
				StringValue = editor.Value;
				DidChange (null);
			}
		}

		// the Edit menu's copy:, cut:, paste: and select all reach the editor of the field being edited, as they reach AppKit's
		// field editor, first responder there (a secure field's text is not copied); a change is the field's, as typing is
		[Export ("copy:")]
		public virtual void Copy (NSObject sender) { if (Editable && !(this is NSSecureTextField)) Edit (e => e.Copy (sender)); }
		[Export ("cut:")]
		public virtual void Cut (NSObject sender) { if (Editable && !(this is NSSecureTextField)) Edit (e => e.Cut (sender)); }
		[Export ("paste:")]
		public virtual void Paste (NSObject sender) { if (Editable) Edit (e => e.Paste (sender)); }
		[Export ("selectAll:")]
		public virtual void SelectAll (NSObject sender) { if (Editable) Edit (e => e.SelectAll (sender)); }

		public override bool AcceptsFirstResponder () { return Editable || Selectable; }

		/// <summary>A click on an enabled field that can be edited or selected is the field's: it begins editing (becomes
		/// its window's first responder), the caret at the end (the text is not measured to find the place clicked). A
		/// label's or a disabled field's click goes on to the next responder, and so does a click on a field in a table's
		/// row that cannot be edited, as AppKit's table takes it to select the row.</summary>
		public override void MouseDown (NSEvent theEvent)
		{
			bool inTable = false;
			for (var v = Superview; v != null && !inTable; v = v.Superview)
				inTable = v is NSTableView;
			if (Enabled && AcceptsFirstResponder () && (Editable || !inTable)) {
				if (Window?.MakeFirstResponder (this) == true && CurrentEditor != null)
					CurrentEditor.SelectedRange = new NSRange (CurrentEditor.Value.Length, 0);
			} else
				base.MouseDown (theEvent);
		}

		/// <summary>The field editor's report that text was typed into the field: the field tells its delegate and Changed,
		/// whose sender, as Xamarin.Mac's, is the change notification, its Object the field.</summary>
		[Export ("textDidChange:")]
		public virtual void DidChange (NSNotification notification)
		{
			var changed = new NSNotification ("NSControlTextDidChangeNotification", this, null);
			Delegate?.Changed (changed);
			Changed?.Invoke (changed, EventArgs.Empty);
		}

		internal void OnEditingEnded ()
		{
			var ended = new NSNotification ("NSControlTextDidEndEditingNotification", this, null);
			Delegate?.EditingEnded (ended);
			EditingEnded?.Invoke (ended, EventArgs.Empty);
		}

		public static NSTextField CreateLabel (string stringValue)
		{
			return new NSTextField { StringValue = stringValue, Editable = false, Selectable = false, Bezeled = false, DrawsBackground = false };
		}
	}
}
