using System;
using AppKit;
using Foundation;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.MultiSelect
{
	/// <summary>
	/// The view for the multi-select <see cref="NSViewController"/>.
	/// </summary>
	[Register("MultiSelectInfoView")]
	public class MultiSelectInfoView : NSView
	{
		/// <summary>
		/// Creates a new <see cref="MultiSelectInfoView"/>.
		/// </summary>
		/// <param name="handle"></param>
		public MultiSelectInfoView(IntPtr handle) : base(handle)
		{
			// Both native constructors run the same empty setup, so setup added to Initialize
			// applies however the view is created.
			Initialize();
		}

		/// <summary>
		/// Constructs the object from an <see cref="NSCoder"/>.
		/// </summary>
		/// <param name="coder">The decoder object containing the archived view</param>
		[Export("initWithCoder:")]
		public MultiSelectInfoView(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		private void Initialize()
		{

		}
	}
}
