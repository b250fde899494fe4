/*
 * A menu item whose wrapped NSMenuItem is replaced with AppKit's standard separator item.
 */
using AppKit;

namespace Mac.Common
{
    public class NativeMenuSeparator : NativeMenuItem
    {
        public NativeMenuSeparator()
			: base (string.Empty,string.Empty, null, (string) null)
        {
            this.Item = NSMenuItem.SeparatorItem;
        }
    }
}
