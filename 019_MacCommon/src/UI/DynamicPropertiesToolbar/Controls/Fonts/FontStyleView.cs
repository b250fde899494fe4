/*
 * Declares an AppKit view that can be created from a native handle or by decoding from a coder;
 * both routes run the same Initialize step, whose body is empty, so the view adds nothing beyond a
 * plain NSView.
 */
using ElriLio.UIControls;
using AppKit;
using static Mirilix.Core.Localization.CoreLocBind;
using ElriLio.PDF.Adapter;
using Mirilix.PDF.Fonts;
using Foundation;
using Mac.Common.UI.DockTabs.Properties.Panels.Controls;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.NumericUpDown;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Mac;
using PlatformCommon;
using Mirilix.Core.Framework.DocumentView;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.Fonts
{
	/// <summary>
	/// Register exposes the class to the Objective-C runtime under the name FontStyleView, which
	/// archived views use to find it.
	/// </summary>
	[Register ("FontStyleView")]
	public class FontStyleView : NSView
	{
		public FontStyleView(IntPtr handle) : base (handle)
		{
            Initialize();
        }

		/// <summary>
		/// The initWithCoder: export lets AppKit build this view when it is unarchived.
		/// </summary>
		[Export("initWithCoder:")]
		public FontStyleView(NSCoder coder) : base(coder)
		{
            Initialize();
		}

        private void Initialize()
        {

        }
	}
}
