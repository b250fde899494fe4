// Stand-in for Apple's AppKit (Xamarin.Mac): NSCell.
using System;
using System.Globalization;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A cell keeps its value (as text, read back as a number when asked), its state and its look settings; nothing is drawn.</summary>
	public class NSCell : NSObject
	{
		string m_string = string.Empty;
		NSObject m_object;
		NSAttributedString m_attributed;

		public NSCell () : base () { }
		public NSCell (string aString) : base () { m_string = aString ?? string.Empty; }
		public NSCell (NSImage image) : base () { Image = image; }
		/// <summary>
		/// The coder is not read, so the cell starts empty; AppKit's NSCell restores its state from
		/// the archive.
		/// </summary>
		public NSCell (NSCoder coder) : base () { }
		protected NSCell (NSObjectFlag t) : base (t) { }
		protected internal NSCell (IntPtr handle) : base (handle) { }

		/// <summary>A number set is shown through the cell's formatter, when it has one.</summary>
		public virtual string StringValue {
			get { return Formatter != null && m_object is NSNumber number ? Formatter.StringFor (number) ?? m_string : m_string; }
			set { m_string = value ?? string.Empty; m_attributed = null; m_object = null; }
		}

		public virtual double DoubleValue {
			get { return double.TryParse (m_string, NumberStyles.Float, CultureInfo.CurrentCulture, out var v) ? v : 0; }
			set { StringValue = value.ToString (CultureInfo.CurrentCulture); m_object = NSNumber.FromDouble (value); }
		}

		public virtual float FloatValue { get { return (float)DoubleValue; } set { DoubleValue = value; } }
		public virtual int IntValue { get { return (int)DoubleValue; } set { DoubleValue = value; } }

		public virtual NSObject ObjectValue {
			get { return m_object ?? new NSString (m_string); }
			set { StringValue = value?.ToString (); m_object = value; }
		}

		public virtual NSAttributedString AttributedStringValue {
			get { return m_attributed ?? new NSAttributedString (m_string); }
			set { StringValue = value?.Value; m_attributed = value; }
		}

		public virtual string Title { get { return StringValue; } set { StringValue = value; } }
		public virtual NSCellStateValue State { get; set; }
		public virtual bool Enabled { get; set; } = true;
		public virtual bool Editable { get; set; }
		public virtual bool Selectable { get; set; }
		public virtual bool Scrollable { get; set; }
		public virtual bool Wraps { get; set; }
		public virtual bool Bordered { get; set; }
		public virtual bool Bezeled { get; set; }
		public virtual bool Highlighted { get; set; }
		public virtual bool TruncatesLastVisibleLine { get; set; }
		public virtual bool UsesSingleLineMode { get; set; }
		public virtual bool SendsActionOnEndEditing { get; set; }
		public virtual nint Tag { get; set; }
		public virtual string Identifier { get; set; }
		public virtual NSImage Image { get; set; }
		public virtual NSFont Font { get; set; }
		public virtual NSTextAlignment Alignment { get; set; }
		public virtual NSLineBreakMode LineBreakMode { get; set; }
		public virtual NSFormatter Formatter { get; set; }
		public virtual NSControlSize ControlSize { get; set; }
		public virtual NSBackgroundStyle BackgroundStyle { get; set; }
		public virtual NSFocusRingType FocusRingType { get; set; }
		public virtual NSMenu Menu { get; set; }
		public virtual NSView ControlView { get; set; }
		public virtual NSObject RepresentedObject { get; set; }
		public virtual NSObject Target { get; set; }
		public virtual Selector Action { get; set; }

		/// <summary>No fonts are had here to measure the cell's content: its image's size, else none.</summary>
		public virtual CGSize CellSize => Image?.Size ?? CGSize.Empty;

		public virtual void SetSendsActionOnEndEditing (bool flag)
		{
			SendsActionOnEndEditing = flag;
		}

		public virtual void DrawWithFrame (CGRect cellFrame, NSView inView) { DrawInteriorWithFrame (cellFrame, inView); }
		public virtual void DrawInteriorWithFrame (CGRect cellFrame, NSView inView) { }
		public virtual void DrawFocusRing (CGRect cellFrameMask, NSView inControlView) { }
		/// <summary>
		/// Only the flag is kept; AppKit also redraws the cell highlighted in the view.
		/// </summary>
		public virtual void Highlight (bool flag, CGRect withFrame, NSView inView) { Highlighted = flag; }
		public virtual CGRect TitleRectForBounds (CGRect theRect) { return theRect; }
		public virtual CGRect ImageRectForBounds (CGRect theRect) { return theRect; }
		public virtual NSColor HighlightColor (CGRect cellFrame, NSView controlView) { return NSColor.SelectedControl; }
		public virtual NSText SetUpFieldEditorAttributes (NSText textObj) { return textObj; }
	}
}
