/*
 * Dropdown button whose menu lists CustomColumnDate.DefaultStyle values, titling each item with
 * its ToUIString text. It can be built in code with a fresh BBStyledDropdownCell, from a native
 * handle, or from a nib.
 */
using AppKit;
using SelleTro.Mac;
using ElriLio.UIControls;
using Foundation;
using System;
using ValviDor.Model.Core.CustomColumns;
using ValviDor.ViewModel.Core.MarkupColumns;

namespace Mac.Common
{
    [Register(nameof(DateDefaultValuesDropdownButton)), Preserve(AllMembers = true)]
    public class DateDefaultValuesDropdownButton : ABBStyledDropdownButton<CustomColumnDate.DefaultStyle>
    {
        public DateDefaultValuesDropdownButton() : base(new BBStyledDropdownCell()) { }

        public DateDefaultValuesDropdownButton(IntPtr pIntPtr) : base(pIntPtr) { }

        [Export("initWithCoder:")]
        public DateDefaultValuesDropdownButton(NSCoder pCoder) : base(pCoder) { }

        protected override NSMenuItem CreateMenuItem(CustomColumnDate.DefaultStyle pItem)
        {
            return new NSMenuItem(pItem.ToUIString());
        }
    }
}
