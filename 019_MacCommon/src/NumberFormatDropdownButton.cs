/*
 * Dropdown button offering ACustomColumnNumeric.NumberFormat values, each shown by its ToUIString
 * text. Constructors serve code creation with a new BBStyledDropdownCell, native handles and nib
 * decoding.
 */
using System;
using AppKit;
using ElriLio.UIControls;
using ValviDor.Model.Core.CustomColumns;
using ValviDor.ViewModel.Core.MarkupColumns;
using SelleTro.Mac;
using Foundation;

namespace Mac.Common
{
    [Register(nameof(NumberFormatDropdownButton)), Preserve(AllMembers = true)]
    public class NumberFormatDropdownButton : ABBStyledDropdownButton<ACustomColumnNumeric.NumberFormat>
    {
        public NumberFormatDropdownButton() : base(new BBStyledDropdownCell()) {}
        
        public NumberFormatDropdownButton(IntPtr pIntPtr) : base(pIntPtr) {}

        [Export("initWithCoder:")]
        public NumberFormatDropdownButton(NSCoder pCoder) : base(pCoder) {}

        protected override NSMenuItem CreateMenuItem(ACustomColumnNumeric.NumberFormat pItem)
        {
            return new NSMenuItem(pItem.ToUIString());
        }
    }
}
