/*
 * Contract pairing a BuildMenu step with the NSMenu it exposes.
 */
using AppKit;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.Flyout
{
    public interface IFlyoutMenu
    {
        void BuildMenu();
        NSMenu Menu { get; }
    }
}
