/*
 * A registered AppKit view that ManageColumnsViewController casts its loaded view to; both native
 * constructors call an Initialize method with an empty body.
 */
using System;
using System.CodeDom.Compiler;
using Foundation;
using AppKit;

namespace Mac.Common.UI.Common.Dialogs.MarkupColumns
{
	[Register ("ManageColumnsView")]
    public class ManageColumnsView : NSView
	{
		public ManageColumnsView (IntPtr handle) : base (handle)
		{
            Initialize ();
		}
		[Export("initWithCoder:")]
		public ManageColumnsView(NSCoder coder) : base(coder)
		{
            Initialize ();
		}
		void Initialize ()
		{
		}
	}
}
