/*
 * Layer-backed text field with an 11-point system font and a fixed height of 22. While editing, it
 * shows a white caret and a 1-point blue border. The border is removed when editing ends or when
 * the user cancels.
 */
using System;
using AppKit;
using CoreGraphics;
using CoreAnimation;
using Mirilix.Apple.Resources;
using Foundation;
using ObjCRuntime;

namespace Mac.Common
{
	public class BBTextField : NSTextField
	{	
		public BBTextField() : base()
		{	
			WantsLayer = true;
			EditingEnded += HandleEditingEnded;
			Font = NSFont.SystemFontOfSize (11);
		}

		/// <summary>
		/// Exporting the cellClass selector makes AppKit create BBTextFieldCell as this field's
		/// cell.
		/// </summary>
		[Export ("cellClass")]
		public static Class LayerClass()
		{
			return new Class (typeof(BBTextFieldCell));
		}

		private void HandleEditingEnded (object sender, EventArgs e)
		{
			if (Layer != null)
				Layer.BorderWidth = 0;
		}	

		[Export ("cancelOperation:")]

		public void CancelOperation(NSObject pObject)
		{
			// Passing null makes the window itself first responder, which ends editing in this
			// field.
			Window.MakeFirstResponder (null);
			if (Layer != null)
				Layer.BorderWidth = 0;
		}

		public override CGSize IntrinsicContentSize
		{
			get
			{			
				// Keeps the natural width but fixes the height at 22 so Auto Layout sizes every
				// field alike.
				return new CGSize (base.IntrinsicContentSize.Width, 22);
			}
		}

		public override bool BecomeFirstResponder ()
		{
			bool becomeResponder = base.BecomeFirstResponder ();
			if (becomeResponder) {
				// The border and caret colour are applied only when the field editor is an
				// NSTextView.
				if (CurrentEditor is NSTextView) {			      					
					(CurrentEditor as NSTextView).InsertionPointColor = NSColor.White;				
					Layer.BorderWidth = 1;
					Layer.BorderColor = Constants.JUICY_BLUE.CGColor;
				}
			}
			return becomeResponder;
		}

		public override CGRect Frame
		{
			get
			{
				return base.Frame;
			}
			set
			{
				base.Frame = value;
				// Forces a redraw after every frame change.
				NeedsDisplay = true;
			}
		}
	}
}
