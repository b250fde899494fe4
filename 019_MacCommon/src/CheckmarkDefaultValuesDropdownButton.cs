/*
 * Styled dropdown button whose items are checkmark values, each menu entry showing the value's UI
 * string. It is registered with the Objective-C runtime under its class name, so interface files
 * can create it.
 */
using ElriLio.UIControls;
using AppKit;
using Foundation;
using ValviDor.Model.Core.CustomColumns;
using ValviDor.ViewModel.Core.MarkupColumns;

namespace Mac.Common
{
    [Register("CheckmarkDefaultValuesDropdownButton")]
    public class CheckmarkDefaultValuesDropdownButton : ABBStyledDropdownButton<CustomColumnCheckmark.CheckmarkValue>
    {
        public CheckmarkDefaultValuesDropdownButton() : base(new BBStyledDropdownCell()) { }

        public CheckmarkDefaultValuesDropdownButton(System.IntPtr pIntPtr) : base(pIntPtr) { }

        /// <summary>
        /// Used when the button is decoded from an archived interface file.
        /// </summary>
        [Export("initWithCoder:")]
        public CheckmarkDefaultValuesDropdownButton(NSCoder pCoder) : base(pCoder) { }

        protected override NSMenuItem CreateMenuItem(CustomColumnCheckmark.CheckmarkValue pItem)
        {
            return new NSMenuItem(pItem.ToUIString());
        }
    }
}
