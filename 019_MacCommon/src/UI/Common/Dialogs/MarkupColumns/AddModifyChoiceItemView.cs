/*
 * Backs the dialog's root view as a native AppKit view registered with the Objective-C runtime.
 * Both constructors run the shared Initialize method, which is empty.
 */
using System;
using AppKit;
using ValviDor.ViewModel.Core.MarkupColumns.CustomColumns;
using Foundation;
using SkiaSharp.Views.Mac;

namespace Mac.Common.UI.Common.Dialogs.MarkupColumns
{
	[Register("AddModifyChoiceItemView")]
	public class AddModifyChoiceItemView : NSView
	{
		public AddModifyChoiceItemView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public AddModifyChoiceItemView(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		// Shared initialization code
		void Initialize()
		{
		}
	}
}
