/*
 * A password text field cell whose background and highlight colors come from an assignable
 * UIState. When no UIState is set, AppKit's own colors are used.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using System.Diagnostics;

namespace ElriLio.UIControls
{
	[Register ("BBStyledSecureTextFieldCell")]
	public class BBStyledSecureTextFieldCell : NSSecureTextFieldCell
	{
		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		UIState _state;

		public BBStyledSecureTextFieldCell(){

		}

		public BBStyledSecureTextFieldCell(System.IntPtr pIntPtr)
			: base(pIntPtr){

		}

		public UIState UIState
		{
			get { return _state; }
			set { _state = value; }
		}

		public override NSColor BackgroundColor
		{
			// The state's background color is used first. The base color is returned when there is
			// no UIState or the state yields null.
			get { return UIState?.BackgroundColor () ?? base.BackgroundColor; }
			set { base.BackgroundColor = value; }
		}

		public override NSColor HighlightColor (CGRect cellFrame, NSView controlView)
		{
			return UIState != null ? UIState.TextSelectionColor () : base.HighlightColor (cellFrame, controlView);
		}
	}
}
