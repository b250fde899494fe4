using AppKit;
using Foundation;
using System;

namespace Mac.Common
{
	/// <summary>
	/// The registered name lets the nib instantiate this class as the controller's root view.
	/// </summary>
	[Register("DynamicPropertiesToolbarView")]
	public class DynamicPropertiesToolbarView : NSView
	{
		// Called when created from unmanaged code
		public DynamicPropertiesToolbarView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public DynamicPropertiesToolbarView(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		/// <summary>
		/// Both native constructors route here so that per-view setup has one place.
		/// </summary>
		void Initialize()
		{
		}
	}
}
