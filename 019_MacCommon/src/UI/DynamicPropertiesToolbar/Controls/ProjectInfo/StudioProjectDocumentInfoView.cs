/*
 * An AppKit view that interface files and native code can create by its registered name; whichever
 * of its two constructors runs, it goes through the same setup method.
 */
using System;
using AppKit;
using Mirilix.Core.Localization;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Foundation;
using ObjCRuntime;
using Xamarin.Forms;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.ProjectInfo
{
	[Register("StudioProjectDocumentInfoView")]
	public class StudioProjectDocumentInfoView : NSView
	{
		/// <summary>
		/// Wraps a native view that already exists.
		/// </summary>
		public StudioProjectDocumentInfoView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public StudioProjectDocumentInfoView(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		/// <summary>
		/// Both constructors call this, so setup placed here runs however the view is created.
		/// </summary>
		void Initialize()
		{
		}
	}
}
