/*
 * A registered AppKit view that ManageDisplayOrderViewController casts its loaded view to; both
 * native constructors call an Initialize method with an empty body.
 */
using System;
using System.CodeDom.Compiler;
using Foundation;
using AppKit;

namespace Mac.Common.UI.Common.Dialogs.MarkupColumns
{
	[Register ("ManageDisplayOrderView")]
	public class ManageDisplayOrderView : NSView
	{
		public ManageDisplayOrderView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		[Export("initWithCoder:")]
		public ManageDisplayOrderView(NSCoder coder) : base(coder)
		{
			Initialize ();
		}
		
		void Initialize ()
		{
		}
	
	}
}
