/*
 * Dropdown button listing ACustomColumnNumeric.Currency values, each menu item titled with the
 * value's ToUIString text. The constructors cover creation from code with a new
 * BBStyledDropdownCell, wrapping a native handle, and nib decoding.
 */
using AppKit;
using SelleTro.Mac;
using ElriLio.UIControls;
using Foundation;
using System;
using ValviDor.Model.Core.CustomColumns;
using ValviDor.ViewModel.Core.MarkupColumns;
using ValviDor.ViewModel.Core.Interfaces;
using ValviDor.Model.Core;

namespace Mac.Common
{
    [Register(nameof(CurrencySymbolDropdownButton)), Preserve(AllMembers = true)]
    public class CurrencySymbolDropdownButton : ABBStyledDropdownButton<ACustomColumnNumeric.Currency>
    {
        public CurrencySymbolDropdownButton() : base(new BBStyledDropdownCell()) {}
        
        public CurrencySymbolDropdownButton(IntPtr pIntPtr) : base(pIntPtr) {}

        [Export("initWithCoder:")]
        public CurrencySymbolDropdownButton(NSCoder pCoder) : base(pCoder) {}

        protected override NSMenuItem CreateMenuItem(ACustomColumnNumeric.Currency pItem)
        {
            return new NSMenuItem(pItem.ToUIString());
        }
    }
}
