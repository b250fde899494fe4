// Stand-in for Apple's AppKit (Xamarin.Mac): NSControl.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A control keeps its value, target, action and enabled state, and fires Activated (then its action) when performed.</summary>
	public class NSControl : NSView
	{
		NSCell m_cell;

		public NSControl () : base () { }
		public NSControl (CGRect frameRect) : base (frameRect) { }
		public NSControl (NSCoder coder) : base (coder) { m_cell = TakeNibCell (); }
		protected NSControl (NSObjectFlag t) : base (t) { }
		protected internal NSControl (IntPtr handle) : base (handle) { m_cell = TakeNibCell (); }

		/// <summary>The cell a nib names for the control it is creating: as Cocoa decodes it, the control has it
		/// before its own constructor's body runs.</summary>
		[ThreadStatic] internal static NSCell NibCell;

		static NSCell TakeNibCell ()
		{
			var cell = NibCell;
			NibCell = null;
			return cell;
		}

		public event EventHandler Activated;

		/// <summary>The cell is made on first use when none was set.</summary>
		public virtual NSCell Cell {
			get { return m_cell ?? (m_cell = CreateCell ()); }
			set { m_cell = value; }
		}

		internal virtual NSCell CreateCell ()
		{
			return new NSActionCell ();
		}

		public virtual bool Enabled { get { return Cell.Enabled; } set { Cell.Enabled = value; } }
		public virtual string StringValue { get { return Cell.StringValue; } set { Cell.StringValue = value; } }
		public virtual NSAttributedString AttributedStringValue { get { return Cell.AttributedStringValue; } set { Cell.AttributedStringValue = value; } }
		public virtual NSObject ObjectValue { get { return Cell.ObjectValue; } set { Cell.ObjectValue = value; } }
		public virtual double DoubleValue { get { return Cell.DoubleValue; } set { Cell.DoubleValue = value; } }
		public virtual float FloatValue { get { return (float)DoubleValue; } set { DoubleValue = value; } }
		public virtual int IntValue { get { return (int)DoubleValue; } set { DoubleValue = value; } }
		public virtual nint NIntValue { get { return (nint)DoubleValue; } set { DoubleValue = value; } }
		public virtual NSFont Font { get { return Cell.Font; } set { Cell.Font = value; } }
		public virtual NSTextAlignment Alignment { get { return Cell.Alignment; } set { Cell.Alignment = value; } }
		public virtual NSLineBreakMode LineBreakMode { get { return Cell.LineBreakMode; } set { Cell.LineBreakMode = value; } }
		public virtual NSFormatter Formatter { get { return Cell.Formatter; } set { Cell.Formatter = value; } }
		public virtual bool UsesSingleLineMode { get { return Cell.UsesSingleLineMode; } set { Cell.UsesSingleLineMode = value; } }
		public virtual NSControlSize ControlSize { get { return Cell.ControlSize; } set { Cell.ControlSize = value; } }
		public virtual bool Continuous { get; set; }
		public virtual bool Highlighted { get; set; }
		public virtual bool RefusesFirstResponder { get; set; }
		public virtual NSObject Target { get; set; }
		public virtual Selector Action { get; set; }
		public virtual NSText CurrentEditor { get; set; }
		public override nint Tag { get { return Cell.Tag; } set { Cell.Tag = value; } }

		public virtual void SizeToFit () { }
		/// <summary>The size the control's content needs: its cell's size (text is not measured).</summary>
		public virtual CGSize SizeThatFits (CGSize size) => Cell.CellSize;
		public virtual bool AbortEditing () { CurrentEditor = null; return true; }

		/// <summary>Performs the control as a click would: fires Activated, then sends the action to the target.</summary>
		public virtual void PerformClick (NSObject sender)
		{
			OnActivated ();
		}

		/// <summary>Fires Activated, then sends the action; true when either reached a handler.</summary>
		internal bool OnActivated ()
		{
			bool sent = Activated != null;
			Activated?.Invoke (this, EventArgs.Empty);
			return (Action != null && SendAction (Action, Target)) || sent;
		}

		public virtual bool SendAction (Selector theAction, NSObject theTarget)
		{
			return SendActionToTarget (theAction, theTarget, this);
		}

		/// <summary>Runs on the target the method exported under the action's selector, with the sender when it takes one;
		/// with no target the application sends it up the responder chain.</summary>
		internal static bool SendActionToTarget (Selector action, object target, NSObject sender)
		{
			return action != null && (target == null ? NSApplication.SharedApplication.SendAction (action, null, sender)
				: Exports.TryInvoke (target, action.Name, sender, out _));
		}
	}
}
