/*
 * An AppKit view registered with the Objective-C runtime under its class name, constructed from a
 * native handle or a nib coder; both paths call an empty Initialize.
 */
using System;
using Foundation;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.SubjectLayer
{
   [Register("SubjectLabelLayerView")]
   public class SubjectLabelLayerView : AppKit.NSView
   {
		public SubjectLabelLayerView(IntPtr handle) : base(handle)
		{
		     Initialize();
		}

      [Export("initWithCoder:")]
      public SubjectLabelLayerView(NSCoder coder) : base(coder)
      {
         Initialize();
      }

		void Initialize()
		{
               
      }
   	}
}
