/*
 * An AppKit view exposed to the Objective-C runtime as SubjectLayerView, the type the controller
 * casts its View to; both constructors call an empty Initialize.
 */
using System;
using Foundation;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.SubjectLayer
{
   [Register("SubjectLayerView")]
   public class SubjectLayerView : AppKit.NSView
   {
		public SubjectLayerView(IntPtr handle) : base(handle)
		{
		    Initialize();
		}

      [Export("initWithCoder:")]
      public SubjectLayerView(NSCoder coder) : base(coder)
      {
         Initialize();
      }

		void Initialize()
		{
         
      }
   }
}
