/*
 * Styled dropdown button listing custom column view models, with each menu entry titled by the
 * item's ToString result. It is registered under its class name so interface files can create it,
 * and it can also be decoded from an archive.
 */
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.Interfaces;
using Foundation;
using AppKit;
using ValviDor.ViewModel.Core;

namespace Mac.Common
{
    [Register("CustomColumnTypeDropdownButton")]
    public class CustomColumnTypeDropdownButton : ABBStyledDropdownButton<ICustomColumnViewModel>
    {
        public CustomColumnTypeDropdownButton() : base(new BBStyledDropdownCell()) { }

        public CustomColumnTypeDropdownButton(System.IntPtr pIntPtr) : base(pIntPtr) { }

        [Export("initWithCoder:")]
        public CustomColumnTypeDropdownButton(NSCoder pCoder) : base(pCoder) { }

        protected override NSMenuItem CreateMenuItem(ICustomColumnViewModel pItem)
        {
            return new NSMenuItem(pItem.ToString());
        }
    }
}
