using Foundation;
using ElriLio.UIControls;
using Mac.Common.UI.DynamicPropertiesToolbar.Scrolling;

namespace Mac.Common
{
	partial class DynamicPropertiesToolbarViewController
	{
		[Outlet]
		DynamicPropertiesToolbarScrollIndicator LeftScroller { get; set; }

		[Outlet]
		DynamicPropertiesToolbarScrollIndicator RightScroller { get; set; }

		[Outlet]
		DynamicPropertiesToolbarScrollView ScrollView { get; set; }

		[Outlet]
		DynamicStackView StackView { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (LeftScroller != null)
			{
				LeftScroller.Dispose();
				LeftScroller = null;
			}

			if (RightScroller != null)
			{
				RightScroller.Dispose();
				RightScroller = null;
			}

			if (ScrollView != null)
			{
				ScrollView.Dispose();
				ScrollView = null;
			}

			if (StackView != null)
			{
				StackView.Dispose();
				StackView = null;
			}
		}
	}
}
