// Stand-in for Apple's AppKit (Xamarin.Mac): NSTextView.
using System;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A text view keeps its text in its text storage; typing is reported by InsertText.</summary>
	public class NSTextView : NSText
	{
		readonly NSTextStorage m_storage = new NSTextStorage ();
		readonly NSLayoutManager m_layoutManager = new NSLayoutManager ();
		NSTextContainer m_container;

		public NSTextView () : base () { Init (); }
		public NSTextView (CGRect frameRect) : base (frameRect) { Init (); }
		public NSTextView (CGRect frameRect, NSTextContainer container) : base (frameRect) { Init (); TextContainer = container; }
		public NSTextView (NSCoder coder) : base (coder) { Init (); }
		protected NSTextView (NSObjectFlag t) : base (t) { Init (); }
		protected internal NSTextView (IntPtr handle) : base (handle) { Init (); }

		void Init ()
		{
			m_layoutManager.TextStorage = m_storage;
			TextContainer = new NSTextContainer (new CGSize (Frame.Width, float.MaxValue));
		}

		public virtual NSTextStorage TextStorage => m_storage;
		public virtual NSLayoutManager LayoutManager => m_layoutManager;

		public virtual NSTextContainer TextContainer {
			get { return m_container; }
			set { m_container = value; if (value != null) value.TextView = this; }
		}

		public override string Value {
			get { return m_storage.Value; }
			set { m_storage.SetString (new NSAttributedString (value ?? string.Empty)); }
		}

		public virtual NSTextViewSelectorCommand DoCommandBySelector { get; set; }
		public virtual INSTextViewDelegate Delegate { get; set; }
		public virtual NSObject WeakDelegate { get { return Delegate as NSObject; } set { Delegate = value as INSTextViewDelegate; } }
		NSTextViewDelegate TextDelegate => Delegate as NSTextViewDelegate;
		public virtual NSDictionary TypingAttributes { get; set; } = new NSDictionary ();
		public virtual CGSize TextContainerInset { get; set; }
		public virtual NSColor InsertionPointColor { get; set; }
		public virtual bool AutomaticQuoteSubstitutionEnabled { get; set; }
		public virtual bool AutomaticSpellingCorrectionEnabled { get; set; }
		public virtual bool ContinuousSpellCheckingEnabled { get; set; }

		public virtual bool UsesFontPanel { get; set; } = true;
		public virtual void SetSelectedRange (NSRange charRange) => SelectedRange = charRange;

		/// <summary>Asked before typing changes the text in the ranges; false refuses the change.</summary>
		public NSTextViewChangeText ShouldChangeTextInRanges { get; set; }

		/// <summary>Types the text at the selection, after asking the delegate; then DidChangeText runs.</summary>
		public virtual void InsertText (NSObject insertString)
		{
			ChangeText (SelectedRange, (insertString as NSAttributedString)?.Value ?? insertString?.ToString () ?? string.Empty);
		}

		void ChangeText (NSRange range, string text)
		{
			if (TextDelegate != null && !TextDelegate.ShouldChangeTextInRange (this, range, text))
				return;
			if (ShouldChangeTextInRanges != null && !ShouldChangeTextInRanges (this, new [] { NSValue.FromRange (range) }, new [] { text }))
				return;
			Replace (range, text);
			DidChangeText ();
		}

		/// <summary>As AppKit's text answers the Edit menu: copy: puts the selected text on the general pasteboard, cut: then
		/// removes it, paste: types the pasteboard's text over the selection (each change asked for as typing is).</summary>
		[Export ("copy:")]
		public virtual void Copy (NSObject sender)
		{
			if (SelectedRange.Length == 0)
				return;
			NSPasteboard.GeneralPasteboard.ClearContents ();
			NSPasteboard.GeneralPasteboard.SetStringForType (Value.Substring ((int)SelectedRange.Location, (int)SelectedRange.Length), NSPasteboard.NSStringType);
		}

		[Export ("cut:")]
		public virtual void Cut (NSObject sender)
		{
			Copy (sender);
			if (Editable && SelectedRange.Length > 0)
				ChangeText (SelectedRange, string.Empty);
		}

		[Export ("paste:")]
		public virtual void Paste (NSObject sender)
		{
			string text = NSPasteboard.GeneralPasteboard.GetStringForType (NSPasteboard.NSStringType);
			if (Editable && text != null)
				ChangeText (SelectedRange, text);
		}

		/// <summary>As AppKit interprets Tab, Shift-Tab, Return or Enter, Escape, Up, Down, Home, End, Page Up and Page Down
		/// (without Command) as insertTab:, insertBacktab:, insertNewline:, cancelOperation:, moveUp:, moveDown:,
		/// scrollToBeginningOfDocument:, scrollToEndOfDocument:, scrollPageUp: and scrollPageDown: and offers the command first
		/// to the text's delegate (pAsk): true when it answered it.</summary>
		internal static bool Offer (NSEvent theEvent, Func<Selector, bool> pAsk)
		{
			int key = Array.IndexOf (new [] { "\t", "\u0019", "\r", "\u0003", "\u001b", "\uF700", "\uF701", "\uF729", "\uF72B", "\uF72C", "\uF72D" }, theEvent.Characters ?? string.Empty);
			return key >= 0 && (theEvent.ModifierFlags & NSEventModifierMask.CommandKeyMask) == 0
				&& pAsk (new Selector (new [] { "insertTab:", "insertBacktab:", "insertNewline:", "insertNewline:", "cancelOperation:", "moveUp:", "moveDown:",
					"scrollToBeginningOfDocument:", "scrollToEndOfDocument:", "scrollPageUp:", "scrollPageDown:" } [key]));
		}

		/// <summary>As AppKit interprets a key: Tab, Shift-Tab, Return, Escape, Up, Down, Home, End, Page Up and Page Down are
		/// offered first to DoCommandBySelector and the delegate's textView:doCommandBySelector: and do nothing more when
		/// answered; Backspace and forward Delete remove the selection, else one character before or after the insertion
		/// point; the Left and Right arrows move the insertion point; Up and Down move it a line up or down (to the start from
		/// the first line, to the end from the last); Home, End and the page keys leave the insertion point (nothing is
		/// scrolled: the text is not laid out); other characters (Return and Tab unanswered too) are typed through
		/// InsertText; Escape is cancelOperation:, sent to the text view when it answers it, else to the field it edits when
		/// that answers it; Command keys, other control keys and the other function keys go up the responder chain (a field
		/// editor's past its field, which gave them to it).</summary>
		public override void KeyDown (NSEvent theEvent)
		{
			string chars = theEvent.Characters ?? string.Empty;
			var range = SelectedRange;
			bool command = (theEvent.ModifierFlags & NSEventModifierMask.CommandKeyMask) != 0;
			// the field this edits as its field editor, which gave it the key
			var field = NextResponder is NSTextField edited && edited.CurrentEditor == this ? edited : null;
			// Home, End and the page keys unanswered: the text is not laid out (all of it is taken as shown), so none scrolls it
			if (Offer (theEvent, selector => DoCommandBySelector?.Invoke (this, selector) == true || TextDelegate?.DoCommandBySelector (this, selector) == true)
				|| !command && Array.IndexOf (new [] { "\uF729", "\uF72B", "\uF72C", "\uF72D" }, chars) >= 0)
				return;
			if (chars == "\u007f" || chars == "\uF728") {
				if (range.Length == 0)
					range = chars == "\u007f" ? new NSRange (range.Location - 1, 1) : new NSRange (range.Location, 1);
				if (range.Location >= 0 && range.Location + range.Length <= Value.Length)
					ChangeText (range, string.Empty);
			} else if (chars == "\uF702" || chars == "\uF703")
				SelectedRange = new NSRange (chars == "\uF702" ? (range.Length > 0 ? range.Location : range.Location - 1)
					: range.Location + (range.Length > 0 ? range.Length : 1), 0);
			else if (!command && (chars == "\uF700" || chars == "\uF701")) {
				// the text is not laid out, so its lines are its paragraphs; the insertion point keeps its place along the line
				// (the line's end when it is shorter)
				string text = Value;
				var starts = Enumerable.Range (0, text.Length + 1).Where (i => i == 0 || text [i - 1] == '\n' || text [i - 1] == '\r').ToList ();
				int at = (int)(chars == "\uF700" ? range.Location : range.Location + range.Length), line = starts.FindLastIndex (s => s <= at);
				int to = line + (chars == "\uF700" ? -1 : 1);
				SelectedRange = new NSRange (to < 0 ? 0 : to == starts.Count ? text.Length
					: Math.Min (starts [to] + at - starts [line], to + 1 < starts.Count ? starts [to + 1] - 1 : text.Length), 0);
			} else if (chars.Length > 0 && !command
				&& (chars [0] >= ' ' && (chars [0] < '\uF700' || chars [0] > '\uF8FF') || chars [0] == '\r' || chars [0] == '\t'))
				InsertText (new NSString (chars));
			else if (chars == "\u001b" && new NSResponder [] { this, field }.FirstOrDefault (r => r?.RespondsToSelector (new Selector ("cancelOperation:")) == true) is NSResponder answering)
				answering.PerformSelector (new Selector ("cancelOperation:"), this);
			else
				(field != null ? field.NextResponder : NextResponder)?.KeyDown (theEvent);
		}

		public override void DidChangeText ()
		{
			TextDelegate?.TextDidChange (new NSNotification ("NSTextDidChangeNotification", this, null));
		}
	}
}
