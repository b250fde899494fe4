using Foundation;

namespace Mac.Common
{
    partial class ProgressViewController
    {
        [Outlet]
        AppKit.NSButton CancelButton { get; set; }

        [Outlet]
        AppKit.NSProgressIndicator ProgressIndicator { get; set; }

        [Outlet]
        AppKit.NSTextField TextLabel { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (ProgressIndicator != null)
            {
                ProgressIndicator.Dispose();
                ProgressIndicator = null;
            }

            if (TextLabel != null)
            {
                TextLabel.Dispose();
                TextLabel = null;
            }

            if (CancelButton != null)
            {
                CancelButton.Dispose();
                CancelButton = null;
            }
        }
    }
}
